using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// List item for one AES/EBU level of a portable base unit; Unknown shows the shared no-function text.
    /// </summary>
    public class AesEbuLvlSourceItem : ItemsSourceItemBase<AesEbuLvl>
    {
        public AesEbuLvlSourceItem(AesEbuLvl value)
            : base(value)
        {
        }

        public override string StringValue
        {
            get
            {
                if (Value == AesEbuLvl.Unknown) return CommonConstants.NoFunction;

                return Value.ToDisplayName();
            }
        }
    }

    /// <summary>
    /// Drop-down source for the AES/EBU level of a portable base unit.
    /// </summary>
    public class AesEbuLvlSource : DevicePropertyItemsSourceBase<AesEbuLvl, AesEbuLvlSourceItem>
    {
        public AesEbuLvlSource(IPortableBaseUnit pbUnit)
            : base(pbUnit.GetProperty(PBPropertyIDs.AesEbuLvl) as ISelectableDeviceProperty<AesEbuLvl>, true)
        {
        }

        /// <summary>
        /// Builds the source with no device property.
        /// </summary>
        public AesEbuLvlSource()
        {
        }

        protected override AesEbuLvlSourceItem CreateItemFor(AesEbuLvl value)
        {
            return new AesEbuLvlSourceItem(value);
        }

        protected override AesEbuLvlSourceItem CreateItemForNoFunction()
        {
            return new AesEbuLvlSourceItem(AesEbuLvl.Unknown);
        }

        protected override bool ItemIsForValue(AesEbuLvlSourceItem item, AesEbuLvl value)
        {
            return item.Value == value;
        }

        protected override AesEbuLvl ValueFor(AesEbuLvlSourceItem item)
        {
            return item.Value;
        }
    }
}
