namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Channel element to be shown in the simple status viewer.
    /// </summary>
    public interface IStatusViewerChannel
    {
        /// <summary>
        /// receiver channel unit to indicate status
        /// </summary>
        IReceiverChannel ReceiverChannel { get; set; }

        /// <summary>
        /// Receiver
        /// </summary>
        IReceiver AssociatedReceiver { get; }

        /// <summary>
        /// Receiver channel number.
        /// </summary>
        int ChannelNumber { get; }

        /// <summary>
        /// Receiver status
        /// </summary>
        IReceiverStatus ReceiverStatus { get; }

        /// <summary>
        /// Rx status0/ Rx status1
        /// </summary>
        IReceiverChannelRxStatus RxStatus { get; }

        /// <summary>
        /// Rm status
        /// </summary>
        IReceiverChannelRmStatus RmStatus { get; }

        /// <summary>
        /// Metadata.
        /// </summary>
        IReceiverChannelMetadata Metadata { get; }

        /// <summary>
        /// If there is no serial number, this value should be true.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// If isSelected is true, the item it to be selected.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Scale for tuners of this page.
        /// </summary>
        SimpleStatusControlScale Scale { get; set; }

        /// <summary>
        /// Updates 'IsSelected' flag ignoring any change notification.
        /// </summary>
        void UpdateIsSelectedWithoutNotify(bool value);
    }
}
