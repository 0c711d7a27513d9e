// Stand-in for the trading terminal's SDK: the host's actions; navigation is written to the console.
using System;
using System.Linq;

namespace NorenPlugin
{
    public class UFTActions
    {
        public String[] FormEntityName(String entityId)
        {
            int index = entityId.IndexOf(':');
            if (index < 0)
            {
                return new String[] { "", entityId };
            }

            return new String[] { entityId.Substring(0, index), entityId.Substring(index + 1) };
        }

        public void RequestNavigate(String title, String pluginName, PluginParameters parameters)
        {
            Console.WriteLine("RequestNavigate " + title + " | " + pluginName + " | " +
                String.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
