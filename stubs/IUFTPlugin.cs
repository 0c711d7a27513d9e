// Stand-in for the trading terminal's SDK: what the host imports with MEF from a plug-in's assembly.
namespace NorenPlugin
{
    public interface IUFTPlugin
    {
        UFT_DockWindow CreateDockWindow(NorenApi api, UFTActions actions);
    }
}
