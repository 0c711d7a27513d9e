/*
 * Hosts the risk grid in a dock window bound to one shared RiskDashBoardModel. Opening the window
 * starts the model's flush timer, makes sure a layout file exists and restores the grid layout
 * from it. Closing the dock window stops the timer, unsubscribes and saves the layout, and closing
 * the main window also saves the layout.
 */
using System;
using System.Windows;
using NorenPlugin;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;

namespace RiskSurvPlugin
{
    public partial class RiskViewWindow : UFT_DockWindow
    {
        #region FIELDS
        private RiskDashBoardModel ViewRisk;
        private Window mainwin;
		#endregion

		public RiskViewWindow()
		{
			InitializeComponent();
            // The model is held in RiskDashBoardStores.PluginVM, so every instance of this window
            // shares one list, dictionary and timer, and rows stay in place when the window is
            // closed and reopened.
            if (RiskDashBoardStores.PluginVM == null)
            {                
                RiskDashBoardStores.PluginVM = new RiskDashBoardModel();
            }

            ViewRisk = RiskDashBoardStores.PluginVM;

            this.DataContext = ViewRisk;
        }

		public BitmapImage GetPluginIcon()
		{
			return (BitmapImage)TryFindResource("RiskIcon");
		}

		public override void OnInvokeDockWindow(object[] arrParams)
		{
			base.OnInvokeDockWindow(arrParams);
            try
            {
                // The IsTimerStarted check stops repeated invocations from starting the timer
                // twice.
                if (ViewRisk.IsTimerStarted == false)
                {
                    ViewRisk.timerRiskUpdate.Start();
                    ViewRisk.IsTimerStarted = true;
                }

                // Creates the directory when it is missing, then seeds a missing layout file with
                // an empty Plugins root so that RestoreLayoutFromXml always has a file to read.
                if (System.IO.Directory.Exists(RiskDashBoardStores.directory) == true)
                {
                    XDocument xdoc = new XDocument();
                    if (System.IO.File.Exists(RiskDashBoardStores.path) == false)
                    {
                        xdoc.Add(new XElement("Plugins"));
                        xdoc.Save(RiskDashBoardStores.path);
                    }
                }
                else
                {
                    System.IO.Directory.CreateDirectory(RiskDashBoardStores.directory);
                    XDocument xdoc = new XDocument();
                    if (System.IO.File.Exists(RiskDashBoardStores.path) == false)
                    {
                        xdoc.Add(new XElement("Plugins"));
                        xdoc.Save(RiskDashBoardStores.path);
                    }
                }

                uiRiskGrid.RestoreLayoutFromXml(RiskDashBoardStores.path);
                ViewRisk.IsLayoutsaved = true;

                // Hooks the host window's Closing event only once, so the layout is also saved
                // when the host window closes without this dock window closing first.
                if (mainwin == null)
                {
                    mainwin = Window.GetWindow(this);
                    if (mainwin != null) mainwin.Closing += window_Closing;
                }
            }
            catch (Exception )
            {
                // Any failure above replaces the layout file with a new empty one and restores
                // from that, which discards the saved layout.
                if (System.IO.File.Exists(RiskDashBoardStores.path) == true)
                    System.IO.File.Delete(RiskDashBoardStores.path);
                if (System.IO.File.Exists(RiskDashBoardStores.path) == false)
                {
                    XDocument xdoc = new XDocument();
                    xdoc.Add(new XElement("Plugins"));
                    xdoc.Save(RiskDashBoardStores.path);
                    uiRiskGrid.RestoreLayoutFromXml(RiskDashBoardStores.path);
                    ViewRisk.IsLayoutsaved = true;
                }
            }
		}

        public override void OnDockWindowClose()
        {
            base.OnDockWindowClose();

            // The timer is stopped before unsubscribing. Changes held by BeginUpdate stay pending
            // until the timer is started again.
            if (ViewRisk.IsTimerStarted == true)
            {
                ViewRisk.timerRiskUpdate.Stop();
                ViewRisk.IsTimerStarted = false;
            }

            ViewRisk.ClearListAndUnSubscribe();

            if (uiRiskGrid != null)
            {
                uiRiskGrid.SaveLayoutToXml(RiskDashBoardStores.path);
            }
        }

        private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (uiRiskGrid != null)
            {
                uiRiskGrid.SaveLayoutToXml(RiskDashBoardStores.path);
            }
        }
    }
}
