/*
 * State shared by the plug-in's parts: the host's objects handed to CreateDockWindow, the one
 * model that every window binds to, and where the grid layout is kept.
 */
using System;
using System.IO;
using NorenPlugin;

namespace RiskSurvPlugin
{
    public static class RiskDashBoardStores
    {
        public static NorenApi NorenApi;
        public static UFTActions uftactions;
        public static RiskDashBoardModel PluginVM;
        public static Boolean bSubSuccess;

        public static String directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RiskSurvPlugin");
        public static String path = Path.Combine(directory, "RiskSurvLayout.xml");
    }
}
