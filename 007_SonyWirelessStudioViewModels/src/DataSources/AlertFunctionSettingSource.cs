/*
 * Presents the alert function setting of a receiver or portable base unit as eight separate on/off
 * flags for binding, plus matching display strings. The whole setting is held as one
 * AlertFunctionSetting in the setting field. Each flag setter builds a new setting with one field
 * replaced and stores it through the Setting property, which raises change notices for every flag.
 * It then sends the setting to the device through ChangeValue. Values flow back through
 * UpdateValue, which copies the device property's current value into Setting after device-side
 * changes, synchronous edits and finished edit tasks.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class AlertFunctionSettingSource : StandardDevicePropertySourceBase<IDeviceProperty<AlertFunctionSetting>>
    {
        private static readonly log4net.ILog Log = Utilities.LogUtility.GetLogger(typeof(AlertFunctionSettingSource));

        #region Constructors

        public AlertFunctionSettingSource(IReceiver receiver)
            : this(receiver.GetProperty(RXPropertyIDs.AlertFunctionSetting) as IDeviceProperty<AlertFunctionSetting>)
        {
        }

        public AlertFunctionSettingSource(IPortableBaseUnit pbUnit)
            : this(pbUnit.GetProperty(PBPropertyIDs.AlertFunctionSetting) as IDeviceProperty<AlertFunctionSetting>)
        {
        }

        /// <summary>
        /// Copies the device's current value in at construction, so the flag getters reflect it
        /// from the start.
        /// </summary>
        public AlertFunctionSettingSource(IDeviceProperty<AlertFunctionSetting> deviceProperty)
            : base(deviceProperty)
        {
            UpdateValue();
        }

        /// <summary>
        /// Passes no device property and leaves the setting field at its default value.
        /// </summary>
        public AlertFunctionSettingSource ()
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// True only when there is a device property and all seven always-present flags are On.
        /// CodecModeUnmatch counts only when it is visible, that is when the device reports it as
        /// On or Off. For example, seven flags On with CodecModeUnmatch at NoFunction gives true,
        /// while the same seven with CodecModeUnmatch Off gives false.
        /// </summary>
        public bool IsAllOn
        {
            get
            {
                if (this.IsEmptyDeviceProperty) return false;
                if (RFLow && RFOver && QLLow && AFPeak && TransmitterBatteryLow && EncryptionUnmatch && ExternalWordSync && 
                        (CodecModeUnmatchVisible ? CodecModeUnmatch : true))
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsDeviceEmpty
        {
            get
            {
                return this.IsEmptyDeviceProperty;
            }
        }

        #region Setting

        /// <summary>
        /// Backing store for Setting; each flag setter copies the other seven fields from here when
        /// it builds the replacement value.
        /// </summary>
        private AlertFunctionSetting setting;

        private AlertFunctionSetting Setting
        {
            get { return setting; }
            // Notifications fire only when the new value compares unequal to the stored one.
            set
            {
                if (setting != value)
                {
                    setting = value;
                    RaisePropertyChanged("Setting");
                    // Raised after Setting's own notice, because every flag getter and
                    // CodecModeUnmatchVisible read from Setting.
                    OnSettingChanged();
                }
            }
        }

        #endregion

        #region RFLow

        public bool RFLow
        {
            get { return ToBool(Setting.RFLow); }
            // Writes that match the current state are ignored. Otherwise Setting is replaced
            // before OnUIChanged runs, because OnUIChanged sends the current Setting to the
            // device; swapping the two lines would send the old value. Setting false on a
            // NoFunction field compares equal, because ToBool gives false, and so NoFunction stays
            // in place.
            set
            {
                if (ToBool(Setting.RFLow) != value)
                {
                    Setting = new AlertFunctionSetting(FromBool(value), setting.RFOver, setting.QLLow, setting.AFPeak, setting.TransmitterBatteryLow, setting.EncryptionUnmatch, setting.ExternalWordSync, setting.CodecModeUnmatch);
                    OnUIChanged();
                }
            }
        }

        #endregion

        #region RFOver
        
        public bool RFOver
        {
            get { return ToBool(Setting.RFOver); }
            set
            {
                if (ToBool(Setting.RFOver) != value)
                {
                    Setting = new AlertFunctionSetting(setting.RFLow, FromBool(value), setting.QLLow, setting.AFPeak, setting.TransmitterBatteryLow, setting.EncryptionUnmatch, setting.ExternalWordSync, setting.CodecModeUnmatch);
                    OnUIChanged();
                }
            }
        }

        #endregion

        #region QLLow
        public bool QLLow
        {
            get { return ToBool(Setting.QLLow); }
            set
            {
                if (ToBool(Setting.QLLow) != value)
                {
                    Setting = new AlertFunctionSetting(setting.RFLow, setting.RFOver, FromBool(value), setting.AFPeak, setting.TransmitterBatteryLow, setting.EncryptionUnmatch, setting.ExternalWordSync, setting.CodecModeUnmatch);
                    OnUIChanged();
                }
            }
        }

        #endregion

        #region AFPeak

        public bool AFPeak
        {
            get { return ToBool(Setting.AFPeak); }
            set
            {
                if (ToBool(Setting.AFPeak) != value)
                {
                    Setting = new AlertFunctionSetting(setting.RFLow, setting.RFOver, setting.QLLow, FromBool(value), setting.TransmitterBatteryLow, setting.EncryptionUnmatch, setting.ExternalWordSync, setting.CodecModeUnmatch);
                    OnUIChanged();
                }
            }
        }

        #endregion

        #region TransmitterBatteryLow

        public bool TransmitterBatteryLow
        {
            get { return ToBool(Setting.TransmitterBatteryLow); }
            set
            {
                if (ToBool(Setting.TransmitterBatteryLow) != value)
                {
                    Setting = new AlertFunctionSetting(setting.RFLow, setting.RFOver, setting.QLLow, setting.AFPeak, FromBool(value), setting.EncryptionUnmatch, setting.ExternalWordSync, setting.CodecModeUnmatch);
                    OnUIChanged();
                }
            }
        }

        #endregion

        #region EncryptionUnmatch

        public bool EncryptionUnmatch
        {
            get { return ToBool(Setting.EncryptionUnmatch); }
            set
            {
                if (ToBool(Setting.EncryptionUnmatch) != value)
                {
                    Setting = new AlertFunctionSetting(setting.RFLow, setting.RFOver, setting.QLLow, setting.AFPeak, setting.TransmitterBatteryLow, FromBool(value), setting.ExternalWordSync, setting.CodecModeUnmatch);
                    OnUIChanged();
                }
            }
        }

        #endregion

        #region ExternalWordSync

        public bool ExternalWordSync
        {
            get { return ToBool(Setting.ExternalWordSync); }
            set
            {
                if (ToBool(Setting.ExternalWordSync) != value)
                {
                    Setting = new AlertFunctionSetting(setting.RFLow, setting.RFOver, setting.QLLow, setting.AFPeak, setting.TransmitterBatteryLow, setting.EncryptionUnmatch, FromBool(value), setting.CodecModeUnmatch);
                    OnUIChanged();
                }
            }
        }
        #endregion
        
        #region CodecModeUnmatch

        public bool CodecModeUnmatch
        {
            get { return ToBool(Setting.CodecModeUnmatch); }
            // Setting this to true while the device reports NoFunction stores On, which also makes
            // CodecModeUnmatchVisible true.
            set
            {
                if (ToBool(Setting.CodecModeUnmatch) != value)
                {
                    Setting = new AlertFunctionSetting(setting.RFLow, setting.RFOver, setting.QLLow, setting.AFPeak, setting.TransmitterBatteryLow, setting.EncryptionUnmatch, setting.ExternalWordSync, FromBool(value));
                    OnUIChanged();
                }
            }
        }

        /// <summary>
        /// Visible only when the device reports the codec mode unmatch alert as On or Off;
        /// NoFunction or any other value hides it.
        /// </summary>
        public bool CodecModeUnmatchVisible
        {
            get 
            {
                if(Setting.CodecModeUnmatch == AlertFunctionSetting.Data.On ||
                    Setting.CodecModeUnmatch == AlertFunctionSetting.Data.Off)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Pulls the device property's current value into Setting, which raises the flag notices
        /// only if the value differs.
        /// </summary>
        private void UpdateValue()
        {
            Setting = DeviceProperty.Value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Re-reads the value after the base handling whenever the device property's value changes.
        /// </summary>
        protected override void OnDevicePropertyValueChanged()
        {
            base.OnDevicePropertyValueChanged();

            UpdateValue();
        }

        /// <summary>
        /// After a synchronous edit, the device value is read back so that Setting matches what the
        /// device holds.
        /// </summary>
        protected override void OnChangeValueSync()
        {
            UpdateValue();
        }

        /// <summary>
        /// Once an asynchronous edit task ends, whatever its result, the device value is read back
        /// into Setting.
        /// </summary>
        protected override void ValueChangerTask_Finished(ModelInterfaces.ITask<ModelInterfaces.ITaskResult> task)
        {
            UpdateValue();
        }

        /// <summary>
        /// Never yields NoFunction; a flag that is turned off through the UI is stored as Off.
        /// </summary>
        private static AlertFunctionSetting.Data FromBool(bool value)
        {
            return value ? AlertFunctionSetting.Data.On : AlertFunctionSetting.Data.Off;
        }

        /// <summary>
        /// Both Off and NoFunction read as false.
        /// </summary>
        private static bool ToBool(AlertFunctionSetting.Data value)
        {
            return value == AlertFunctionSetting.Data.On;
        }

        /// <summary>
        /// Maps a field to its display text; NoFunction and any unlisted value fall through to the
        /// no-function text.
        /// </summary>
        private static String ToDataString(AlertFunctionSetting.Data value)
        {
            switch (value)
            {
                case AlertFunctionSetting.Data.Off:
                    return CommonConstants.Off;

                case AlertFunctionSetting.Data.On:
                    return CommonConstants.On;

                case AlertFunctionSetting.Data.NoFunction:

                default:
                    return CommonConstants.NoFunction;
            }
        }

        /// <summary>
        /// CodecModeUnmatchVisible is notified together with the flags because it depends on the
        /// CodecModeUnmatch field.
        /// </summary>
        private void OnSettingChanged()
        {
            RaisePropertyChanged("RFLow");
            RaisePropertyChanged("RFOver");
            RaisePropertyChanged("QLLow");
            RaisePropertyChanged("AFPeak");
            RaisePropertyChanged("TransmitterBatteryLow");
            RaisePropertyChanged("EncryptionUnmatch");
            RaisePropertyChanged("ExternalWordSync");
            RaisePropertyChanged("CodecModeUnmatch");
            RaisePropertyChanged("CodecModeUnmatchVisible");
        }

        /// <summary>
        /// Sends the whole current setting to the device, not just the flag that changed.
        /// </summary>
        private void OnUIChanged()
        {
            ChangeValue(Setting);
        }

        /// <summary>
        /// Unlike the bool flags, these texts keep NoFunction distinct from Off.
        /// </summary>
        public String RFLowString { get { return ToDataString(Setting.RFLow); } }
        public String RFOverString { get { return ToDataString(Setting.RFOver); } }
        public String QLLowString { get { return ToDataString(Setting.QLLow); } }
        public String AFPeakString { get { return ToDataString(Setting.AFPeak); } }
        public String TransmitterBatteryLowString { get { return ToDataString(Setting.TransmitterBatteryLow); } }
        public String EncryptionUnmatchString { get { return ToDataString(Setting.EncryptionUnmatch); } }
        public String ExternalWordSyncString { get { return ToDataString(Setting.ExternalWordSync); } }
        public String CodecModeUnmatchString { get { return ToDataString(Setting.CodecModeUnmatch); } }

        #endregion

        /// <summary>
        /// Sets every alert flag at once and sends a single update. The visibility check reads the
        /// current CodecModeUnmatch before that field is overwritten. A device reporting NoFunction
        /// therefore keeps NoFunction whatever CodecModeUnmatch argument is passed, while On or Off
        /// is replaced by the argument.
        /// </summary>
        public void SetAllAlertFunction(Boolean RFLow, Boolean RFOver, Boolean QLLow, Boolean AFPeak, Boolean TransmitterBatteryLow, Boolean EncryptionUnmatch, Boolean ExternalWordSync, Boolean CodecModeUnmatch)
            {

                // The new states are written into the backing field first; the final lines build a
                // fresh setting from them, store it through Setting and send it with OnUIChanged.
                this.setting.RFLow = FromBool(RFLow);
                this.setting.RFOver = FromBool(RFOver);
                this.setting.QLLow = FromBool(QLLow);
                this.setting.AFPeak = FromBool(AFPeak);
                this.setting.TransmitterBatteryLow = FromBool(TransmitterBatteryLow);
                this.setting.EncryptionUnmatch = FromBool(EncryptionUnmatch);
                this.setting.ExternalWordSync = FromBool(ExternalWordSync);
                if (CodecModeUnmatchVisible)
                {
                    this.setting.CodecModeUnmatch = FromBool(CodecModeUnmatch);
                }
                else
                {
                    // Keeping NoFunction leaves CodecModeUnmatchVisible false, so IsAllOn keeps
                    // ignoring this alert on devices that report it as NoFunction.
                    this.setting.CodecModeUnmatch = AlertFunctionSetting.Data.NoFunction;
                }
                

                this.Setting = new AlertFunctionSetting(this.setting.RFLow, this.setting.RFOver, this.setting.QLLow, this.setting.AFPeak, this.setting.TransmitterBatteryLow, this.setting.EncryptionUnmatch, this.setting.ExternalWordSync, this.setting.CodecModeUnmatch);
                OnUIChanged();
            }

    }
}
