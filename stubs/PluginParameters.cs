// Stand-in for the trading terminal's SDK: the named values handed to the plug-in the host navigates to.
using System;
using System.Collections.Generic;

namespace NorenPlugin
{
    public class PluginParameters : Dictionary<String, Object>
    {
    }
}
