// Stand-in for the trading terminal's SDK: the dock window that the host opens and closes.
using System.Windows.Controls;

namespace NorenPlugin
{
    public class UFT_DockWindow : UserControl
    {
        public virtual void OnInvokeDockWindow(object[] arrParams)
        {
        }

        public virtual void OnDockWindowClose()
        {
        }
    }
}
