/*
 * List item for a device model, with the model's Name as its display text.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class PropertyDeviceModelSourceItem : ItemsSourceItemBase<IDeviceModelInfo>
    {
        public PropertyDeviceModelSourceItem(IDeviceModelInfo value)
            : base(value)
        {
        }

        public override string StringValue
        {
            // The name is read from the model on each access, not copied when the item is built.
            get { return this.Value.Name; }
        }
    }
}
