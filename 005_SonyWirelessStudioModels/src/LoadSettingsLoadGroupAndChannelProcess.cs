/*
 * Loads a receiver channel's group and channel into the device's GroupAndChannel property, using a
 * band fixed at construction. It then checks whether the device reports the same group and channel
 * indices. The constructor fails if the bag lacks a property of the expected type. Verify must set
 * ValueIsReflected before ReplaceBackupSetting can copy the device property into the channel
 * backup.
 */
namespace Sony.WirelessStudio.Models
{
    using System;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Toolkit;

    internal class LoadSettingsLoadGroupAndChannelProcess : LoadSettingsLoadPropertyProcess
    {
        public LoadSettingsLoadGroupAndChannelProcess(
            IDevicePropertyBag devicePropertyBag, 
            IReceiverChannelSettings receiverChannelSettings, 
            BandCode band) : base(RXPropertyIDs.GroupAndChannel)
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
                throw new ArgumentException("GroupAndChannel property not found");
            }
            if (!(property is IGroupAndChannelProperty))
            {
                throw new ArgumentException("Device property is not IGroupAndChannelProperty");
            }
            this.DeviceProperty = property as IGroupAndChannelProperty;
            this.ReceiverChannelSettings = receiverChannelSettings;
            this.Band = band;
            
            var errorBag = (this.DeviceProperty as IGetErrorBag)?.GetErrorBag();
            this.ErrorBagEditor = errorBag as IErrorBagEditor;
        }

        private IGroupAndChannelProperty DeviceProperty { get; }
        
        private IReceiverChannelSettings ReceiverChannelSettings { get; }
        
        /// <summary>
        /// The band comes from the caller, not from the channel settings. It is used only for the
        /// load call and is never verified.
        /// </summary>
        private BandCode Band { get; }

        protected override ITaskResult InternalExecute()
        {
            var loader = (this.DeviceProperty as IGroupAndChannelSettingLoader);
            // Only the indices of the stored group and channel are sent, together with the band.
            // The property must also implement IGroupAndChannelSettingLoader.
            var task = loader.Load(this.Band, this.ReceiverChannelSettings.Group.Value.Index, this.ReceiverChannelSettings.Channel.Value.Index);
            task.WaitUntilDone();
            return task.Result;
        }

        public override void Verify()
        {
            if (this.Result != null)
            {
                // Compares indices only. Example: stored group 2 and channel 5 against device
                // group 2 and channel 6 gives false.
                this.ValueIsReflected = this.ReceiverChannelSettings.Group.Value.Index == this.DeviceProperty.Group.Value.Index 
                    && this.ReceiverChannelSettings.Channel.Value.Index == this.DeviceProperty.Channel.Value.Index;
            }
        }

        public override void ReplaceBackupSetting(ReceiverChannelSettings backupSettings)
        {
            // Replace value to backup only if the value is reproduced after LOAD or LOAD and SETRUNNINGMODE.
            if (this.ValueIsReflected.HasValue)
            {
                if (this.ValueIsReflected.Value)
                {
                    backupSettings.SetGroupAndChannel((IDeviceProperty)this.DeviceProperty);
                }
            }
        }
    }
}
