// Stand-in for the grid library's grid: a WPF DataGrid whose layout (each column's header, display
// index and width) is saved to and restored from an XML file.
using System;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace DevExpress.Xpf.Grid
{
    public class GridControl : DataGrid
    {
        static readonly DataGridLengthConverter lengthConverter = new DataGridLengthConverter();

        /// <summary>
        /// This stub writes only each column's header, display index and width, while the grid
        /// library's SaveLayoutToXml also stores settings such as sorting, grouping and filtering.
        /// </summary>
        public void SaveLayoutToXml(String path)
        {
            XElement layout = new XElement("Layout");
            foreach (DataGridColumn column in Columns)
            {
                layout.Add(new XElement("Column",
                    new XAttribute("Header", Convert.ToString(column.Header)),
                    new XAttribute("DisplayIndex", column.DisplayIndex),
                    new XAttribute("Width", lengthConverter.ConvertToInvariantString(column.Width))));
            }

            new XDocument(layout).Save(path);
        }

        public void RestoreLayoutFromXml(String path)
        {
            foreach (XElement saved in XDocument.Load(path).Root.Elements("Column"))
            {
                DataGridColumn column = Columns.FirstOrDefault(c => Convert.ToString(c.Header) == (String)saved.Attribute("Header"));
                if (column == null)
                {
                    continue;
                }

                column.DisplayIndex = (int)saved.Attribute("DisplayIndex");
                column.Width = (DataGridLength)lengthConverter.ConvertFromInvariantString((String)saved.Attribute("Width"));
            }
        }
    }
}
