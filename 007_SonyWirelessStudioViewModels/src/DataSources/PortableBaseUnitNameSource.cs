/*
 * Adapts a portable base unit's name property to an editable string source. The constructor looks
 * up the PBName property in the unit's property bag and passes it to the base class. Reads return
 * its display name, and writes go through the property's string editor. When the base class
 * reports a device-side change, the source raises a change notification for Value so bound views
 * refresh.
 */
using System;
using Sony.WirelessStudio.Localization;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// 携帯機の名称。
    /// </summary>
    public class PortableBaseUnitNameSource : DevicePropertySourceBase<IDeviceNameProperty>, IStringSource
    {
        #region NewLine

        #region Constructors
        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="pbUnit">携帯機</param>
        public PortableBaseUnitNameSource(IPortableBaseUnit pbUnit) : base(((IDevicePropertyBag)pbUnit).GetProperty(PBPropertyIDs.PBName) as IDeviceNameProperty)
        {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// 編集値。
        /// </summary>
        public String Value
        {
            get
            {
                return DeviceProperty.DisplayName;
            }

            // The setter raises no notification itself; Value is announced once the device
            // property reports the change through OnDevicePropertyValueChanged.
            set
            {
                (DeviceProperty as IDevicePropertyEditor<String>).SetValue(value);
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// デバイスのプロパティが更新されたときに呼ばれる。
        /// Value プロパティに変更通知 PropertyChanged を行う。
        /// </summary>
        protected override void OnDevicePropertyValueChanged()
        {
            base.OnDevicePropertyValueChanged();
            // Runs after the base handling, so listeners re-read Value only once the base class
            // has processed the change.
            RaisePropertyChanged(nameof(Value));
        }

        #endregion
        #endregion NewLine
    }
}
