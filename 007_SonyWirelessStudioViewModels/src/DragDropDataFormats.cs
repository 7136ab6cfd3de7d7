namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Define DataFormats of DragDrop
    /// </summary>
    class DragDropDataFormats
    {
        /// <summary>
        /// Every drag-drop format name starts with this namespace prefix, so the names of this tool
        /// cannot collide with formats that other applications put on the drag data.
        /// </summary>
        private static readonly string Prefix = "Sony.WirelessStudio.ViewModels.";

        /// <summary>
        /// DataFormat of reciever channel
        /// </summary>
        public static readonly string ReceiverChannel = Prefix + "ReceiverChannel";
    }
}
