using System;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// What a drag carries: the name of the view it started from. The drop target reads the
    /// dragged channels from the selection.
    /// </summary>
    [Serializable]
    public class DragDropData
    {
        public DragDropData(string dragSourceName)
        {
            this.DragSourceName = dragSourceName;
        }

        public string DragSourceName { get; }
    }
}
