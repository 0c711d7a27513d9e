/*
 * A short host for the risk plug-in on the stand-in SDK: it composes the plug-in with MEF, opens its
 * dock window in a Window and feeds the stand-in OMS a few records. WPF runs on Windows only.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using NorenPlugin;
using OmsProtos;
using RiskSurvPlugin;

namespace RiskSurvHost
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application app = new Application();
            CompositionContainer container = new CompositionContainer(new AssemblyCatalog(typeof(RiskDashBoardPlugin).Assembly));
            IUFTPlugin plugin = container.GetExportedValue<IUFTPlugin>();

            NorenApi api = new NorenApi();
            UFTActions actions = new UFTActions();
            api.Publish(new RedGetParamInput { EntityId = "ACC:CLIENT1", Level = "L1", Cash = 1500000, Payin = 250000, MtomCurrentPerc = 12.3456, NorenTimeStamp = 1766000000,
                Margins = new RedMargins { MarginUsed = 400000, Collateral = 100000, MrEqtUsed = 300000, MrDerAlloc = 500000 } });
            api.Publish(new RedGetParamInput { EntityId = "ACC:CLIENT2", Level = "L1", Cash = 820000, ProfileName = "Default" });

            UFT_DockWindow dock = plugin.CreateDockWindow(api, actions);
            Window window = new Window { Title = "Risk Surveillance", Content = dock, Width = 1200, Height = 500 };
            window.Icon = ((RiskViewWindow)dock).GetPluginIcon();
            window.Loaded += (sender, e) =>
            {
                dock.OnInvokeDockWindow(new object[0]);
                api.Publish(new RedGetParamInput { EntityId = "ACC:CLIENT2", Level = "L2", Cash = 90000, NorenTimeStamp = 1766000060 });
            };
            window.Closed += (sender, e) => dock.OnDockWindowClose();
            app.Run(window);
        }
    }
}
