/*
 * Selectable group and channel properties, as returned by IGroupAndChannelProperty.CreatePreview.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IGroupAndChannelPreview
    {
        ISelectableDeviceProperty<IChannelPlanGroup> Group { get; }
        ISelectableDeviceProperty<IChannelPlanChannel> Channel { get; }
    }
}
