/*
 * Event handler signature taking a sender and ReceiverChannelRelatedEventArgs, in the usual .NET
 * pattern.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public delegate void ReceiverChannelRelatedEventHandler(object sender, ReceiverChannelRelatedEventArgs e);
}
