/*
 * The plug-in's start: the host imports this class with MEF and calls CreateDockWindow at each
 * opening of the dock window.
 */
using System.ComponentModel.Composition;
using NorenPlugin;

namespace RiskSurvPlugin
{
    [Export(typeof(IUFTPlugin))]
    public class RiskDashBoardPlugin : IUFTPlugin
    {
        public UFT_DockWindow CreateDockWindow(NorenApi api, UFTActions actions)
        {
            RiskDashBoardStores.NorenApi = api;
            RiskDashBoardStores.uftactions = actions;

            RiskViewWindow window = new RiskViewWindow();
            RiskDashBoardStores.PluginVM.SendGetAllRiskSurRequest();
            RiskDashBoardStores.PluginVM.SendRedSurvSub();
            return window;
        }
    }
}
