/*
 * Holds one grid's left and right columns, its right splitter, and a weight ordering its column
 * updates.
 */
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    internal class AreaLayoutTarget
    {
        public ColumnDefinition LeftSideColumn { get; set; }
        public ColumnDefinition RightSideColumn { get; set; }
        public GridSplitter RightSideSplitter { get; set; }
        // Updateの優先度
        public int UpdateWeight { get; set; }
    }
}
