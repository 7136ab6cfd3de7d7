/*
 * An immutable snapshot of a byte-valued device property that also records whether another
 * property blocks it. It is built either from explicit flags and a value, or by copying them from
 * another IAntAttBranchProperty.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class ReadOnlyAntAttBranchProperty : ReadOnlyDeviceProperty<byte>, IAntAttBranchProperty
    {
        public ReadOnlyAntAttBranchProperty(bool isEnabled, bool isNoFunction, bool isNoData, byte value,
            bool isBlockedByOtherProperty)
            : base(isEnabled, isNoFunction, isNoData, value)
        {
            IsBlockedByOtherProperty = isBlockedByOtherProperty;
        }

        public ReadOnlyAntAttBranchProperty(IAntAttBranchProperty source) : base(source)
        {
            IsBlockedByOtherProperty = source.IsBlockedByOtherProperty;
        }

        public bool IsBlockedByOtherProperty { get; }
    }
}
