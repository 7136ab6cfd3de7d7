/*
 * Supplies the device model choice for a portable base unit, offering only PB_01 and writing
 * selections into the shared status. AdjustCurrentValue picks the current entry from the list that
 * CreateAvailableValues builds, and both SetValue overloads share one path that checks
 * availability before writing.
 */
using System;
using System.Collections.Generic;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Portable Base Unit機種特性を定義するモデルプロパティに対する操作を定義します。
    /// </summary>
    [DeviceProperty]
    internal class PortableBaseUnitModelProperty : DeviceModelProperty<IPortableBaseUnitStatus>, IDevicePropertyEditor<DeviceModel>, IDevicePropertyEditor<IDeviceModelInfo>
    {
        public PortableBaseUnitModelProperty(IConfiguration configuration, IPortableBaseUnitStatus deviceStatus) 
            : base(configuration, deviceStatus)
        {
        }

        public void SetValue(DeviceModel value)
        {
            // Only the availability check runs under the lock; the status write below happens
            // after the lock is released.
            lock (this) {
                if (!DeviceModelIsAvailable(value)) {
                    throw new ArgumentException("The value is not available");
                }
            }
            DeviceStatus.DeviceModel = value;
        }

        public void SetValue(IDeviceModelInfo value)
        {
            // Reduces the info to its model type, so a null info throws NullReferenceException
            // rather than ArgumentException.
            SetValue(value.Type);
        }

        /// <summary>
        /// PB_01 is the only supported model: when it is listed, the status is forced to it and its
        /// index returned; otherwise -1 and the status is left unchanged.
        /// </summary>
        protected override int AdjustCurrentValue(IReadOnlyList<IDeviceModelInfo> availableValues)
        {
            var i = availableValues.FindIndex(x => x.Type == DeviceModel.PB_01);
            if (i == -1) {
                return -1;
            }
            // With the list below, PB_01 sits at index 0, so this writes PB_01 and returns 0.
            DeviceStatus.DeviceModel = DeviceModel.PB_01;
            return i;
        }

        protected override List<IDeviceModelInfo> CreateAvailableValues()
        {
            return new List<IDeviceModelInfo>()
            {
                new DeviceModelInfo(DeviceModel.PB_01, "PB-01"),
            };
        }
    }
}
