/*
 * Loads a receiver channel's encryption mode and password into the device's encryption property
 * and blocks until the load finishes. Verify marks the value reflected only when both mode and
 * password read back equal. Only then does ReplaceBackupSetting pass the device property to the
 * channel backup. The constructor fails if the bag has no encryption property of the expected
 * type.
 */
namespace Sony.WirelessStudio.Models
{
    using System;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Toolkit;

    internal class LoadSettingsLoadEncryptionProcess : LoadSettingsLoadPropertyProcess
    {
        public LoadSettingsLoadEncryptionProcess(
            IDevicePropertyBag devicePropertyBag, 
            IReceiverChannelSettings receiverChannelSettings) : base(RXPropertyIDs.Encryption)
        {
            if (devicePropertyBag == null)
            {
                throw new ArgumentNullException("devicePropertyBag");
            }
            if (receiverChannelSettings == null)
            {
                throw new ArgumentNullException("receiverChannelSettings");
            }
            var property = devicePropertyBag.GetProperty(this.PropertyID);
            if (property == null)
            {
                throw new ArgumentException("Encryption property not found");
            }
            if (!(property is IEncryptionProperty))
            {
                throw new ArgumentException("Device property is not IEncryptionProperty");
            }
            this.DeviceProperty = property as IEncryptionProperty;
            this.ReceiverChannelSettings = receiverChannelSettings;
            
            var errorBag = (this.DeviceProperty as IGetErrorBag)?.GetErrorBag();
            this.ErrorBagEditor = errorBag as IErrorBagEditor;
        }

        private IEncryptionProperty DeviceProperty { get; }
        
        private IReceiverChannelSettings ReceiverChannelSettings { get; }

        protected override ITaskResult InternalExecute()
        {
            // The property must also implement IEncryptionSettingLoader. Both stored values must
            // be present, because .Value is read on each.
            var loader = (this.DeviceProperty as IEncryptionSettingLoader);
            var task = loader.Load(this.ReceiverChannelSettings.EncryptionMode.Value, this.ReceiverChannelSettings.EncryptionPassword.Value);
            task.WaitUntilDone();
            return task.Result;
        }

        public override void Verify()
        {
            if (this.Result != null)
            {
                // Both parts must match. A matching password with a different mode still gives
                // false.
                this.ValueIsReflected = this.ReceiverChannelSettings.EncryptionMode.Value == this.DeviceProperty.Value &&
                                   this.ReceiverChannelSettings.EncryptionPassword.Value == this.DeviceProperty.Password;
            }
        }

        public override void ReplaceBackupSetting(ReceiverChannelSettings backupSettings)
        {
            // Replace value to backup only if the value is reproduced after LOAD or LOAD and SETRUNNINGMODE.
            if (this.ValueIsReflected.HasValue)
            {
                if (this.ValueIsReflected.Value)
                {
                    // Runs only after a successful Verify. A false or null flag leaves the backup
                    // as it was.
                    backupSettings.SetEncryption((IDeviceProperty)this.DeviceProperty);
                }
            }
        }
    }
}
