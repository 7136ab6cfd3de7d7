using System.ComponentModel;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The column and direction a message log is sorted by; by default the time, ascending.
    /// </summary>
    public class MessageLogSortRule
    {
        public MessageLogColumnType ColumnType { get; set; } = MessageLogColumnType.DateTime;

        public ListSortDirection SortDirection { get; set; } = ListSortDirection.Ascending;
    }
}
