/*
 * Exposes the antenna attenuation of one branch (A or B) of a portable base unit as a selectable
 * byte property. The constructor fixes the branch, and every read or write of the stored value
 * goes through PBAntAttUtility keyed by that branch. Device status changes mark the enabled and
 * no-function state dirty. Changes to AntAttA or AntAttB mark the value dirty only in the instance
 * for that branch. The list of available values is rebuilt whenever the no-function state is
 * marked dirty.
 */
using System;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class PBAntAttBranchProperty : SelectablePortableBaseUnitPropertyBase<byte>, ISelectableAntAttBranchProperty
    {
        public PBAntAttBranchProperty(IConfiguration configuration, IPortableBaseUnitCommand pbCommand, IPortableBaseUnitStatus pbStatus, AntAttBranch branch):
            base(configuration, pbCommand, pbStatus)
        {
            // Only A and B are accepted; any other value, including an out-of-range cast, throws,
            // so Branch is always A or B afterwards.
            if ((branch != AntAttBranch.A) && (branch != AntAttBranch.B))
            {
                throw new ArgumentException("Invalid branch", "branch");
            }

            Branch = branch;
        }

        private AntAttBranch Branch { get; }

        /// <summary>
        /// This property never reports being blocked by another property.
        /// </summary>
        bool IAntAttBranchProperty.IsBlockedByOtherProperty { get { return false; } }

        /// <summary>
        /// Offline mode enables the property whatever Alive says, Online needs Alive, and any other
        /// mode disables it.
        /// </summary>
        protected override bool CheckEnabled()
        {
            if (DeviceStatus.DeviceModel != DeviceModel.PB_01)
            {
                return false;
            }

            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;
                case RunningMode.Online:
                    return DeviceStatus.Alive;
                default:
                    return false;
            }
        }

        protected override bool CheckNoFunction()
        {
            // Matches the model check in CheckEnabled, so a non-PB_01 device is both disabled and
            // without function.
            return DeviceStatus.DeviceModel != DeviceModel.PB_01;
        }

        protected override bool ValueIsCurrentValue(byte value)
        {
            // Compares only against the stored value of this instance's branch.
            return value == PBAntAttUtility.GetValue(PortableBaseUnitStatus, Branch);
        }

        protected override byte InvalidValue()
        {
            return AntAttValue.Invalid.ToRaw();
        }

        protected override bool ValuesEqual(byte value1, byte value2)
        {
            return value1 == value2;
        }

        protected override int AdjustCurrentValue(System.Collections.Generic.IReadOnlyList<byte> availableValues)
        {
            // Falls back to the entry equal to 0. For a list {5, 0, 10}, index 1 is returned and
            // the branch status is set to 0. With no zero entry, -1 is returned and the status is
            // not touched.
            int zeroValueIndex = availableValues.FindIndex(value => value == 0);
            if (zeroValueIndex == -1)
            {
                return -1;
            }

            PBAntAttUtility.SetValue(PortableBaseUnitStatus, Branch, 0);
            return zeroValueIndex;
        }

        protected override void MakeIsNoFunctionDirtyWithoutLock()
        {
            // Available values depend on IsNoFunction, so they must be marked dirty along with it.
            base.MakeIsNoFunctionDirtyWithoutLock();

            MakeAvailableValuesDirtyWithoutLock();
        }

        protected override System.Collections.Generic.List<byte> CreateAvailableValues()
        {
            var availableValues = new System.Collections.Generic.List<byte>();

            // A device without the function offers an empty list.
            if (IsNoFunction)
            {
                return availableValues;
            }

            // Three entries in a fixed order, each converted by AntAttV1ToDecibel.
            availableValues.Add(AntAttUtility.AntAttV1ToDecibel(AntAtt._0dB));
            availableValues.Add(AntAttUtility.AntAttV1ToDecibel(AntAtt._5dB));
            availableValues.Add(AntAttUtility.AntAttV1ToDecibel(AntAtt._10dB));

            return availableValues;
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // These are exactly the names that OnDeviceStatusPropertyChanged acts on.
            if ((propertyName == nameof(IDeviceStatus.RunningMode)) ||
                (propertyName == nameof(IDeviceStatus.DeviceModel)) ||
                (propertyName == nameof(IDeviceStatus.Alive)))
            {
                return true;
            }

            return false;
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IDeviceStatus.RunningMode):
                case nameof(IDeviceStatus.Alive):
                    MakeIsEnabledDirty();
                    break;
                // A model change affects both enabled and no-function state, and the no-function
                // override also dirties the available values.
                case nameof(IDeviceStatus.DeviceModel):
                    MakeIsEnabledDirty();
                    MakeIsNoFunctionDirty();
                    break;
            }
        }

        protected override bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            if ((propertyName == nameof(Sony.WirelessStudio.Models.PortableBaseUnitCommonStatus.AntAttA)) ||
                (propertyName == nameof(Sony.WirelessStudio.Models.PortableBaseUnitCommonStatus.AntAttB)))
            {
                return true;
            }

            return false;
        }

        protected override void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            // Each instance reacts to only one of the two notifications, so a change on the other
            // branch leaves its value untouched.
            switch (propertyName)
            {
                case nameof(Sony.WirelessStudio.Models.PortableBaseUnitCommonStatus.AntAttA):
                    if (Branch != AntAttBranch.A)
                    {
                        break;
                    }
                    MakeValueDirty();
                    break;
                case nameof(Sony.WirelessStudio.Models.PortableBaseUnitCommonStatus.AntAttB):
                    if (Branch != AntAttBranch.B)
                    {
                        break;
                    }
                    MakeValueDirty();
                    break;
            }
        }
    }
}
