// Stand-in for the trading terminal's SDK: the host's grid.
using DevExpress.Xpf.Grid;

namespace NorenPlugin
{
    public class UFT_DataGrid : GridControl
    {
    }
}
