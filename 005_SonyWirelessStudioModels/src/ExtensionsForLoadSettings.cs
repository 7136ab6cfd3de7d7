/*
 * Applies saved receiver and channel settings to a device through each property's loader
 * interface. Every extension method follows the same sequence: look up the property by ID, cast it
 * to its loader, call Load with values from the settings, then block until the returned task
 * finishes. If Load returns no task, a warning is logged and the method returns UndefinedError for
 * that property ID. Otherwise it wraps the finished task's own result with the property ID in a
 * LoadDevicePropertyResult.
 */
using log4net;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using IReceiver = Sony.WirelessStudio.ModelInterfaces.IReceiver;

namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Linq;
    using System.Reflection;

    internal static class ExtensionsForLoadSettings
    {
        internal static LoadDevicePropertyResult LoadAntAtt(
            this IReceiver @this,
            IReceiverSettings receiverSettings,
            IDeviceProperty<DiversitySetting> diversitySettingProperty)
        {
            // The four antenna attenuation values come from the receiver settings, but the
            // diversity value comes from the property the caller passes in, not from
            // receiverSettings.
            var propertyID = RXPropertyIDs.AntAtt;
            var loader
                = @this.GetProperty(propertyID) as IRXAntAttSettingLoader;

            var task = loader.Load(
                receiverSettings.AntAttA.Value,
                receiverSettings.AntAttB.Value,
                receiverSettings.AntAttC.Value,
                receiverSettings.AntAttD.Value,
                diversitySettingProperty.Value);
            if (task == null)
            {
                Log.Warn("IRXAntAttSettingLoader.Load");
                return new LoadDevicePropertyResult(propertyID, Constants.TaskResultConstants.UndefinedError);
            }

            // Blocks the calling thread until the device round trip completes, so task.Result is
            // read only after the load has finished.
            task.WaitUntilDone();

            return new LoadDevicePropertyResult(propertyID, task.Result);
        }

        internal static LoadDevicePropertyResult LoadGroupAndChannel(
            this IReceiverChannel @this,
            IReceiverChannelSettings receiverChannelSettings)
        {
            var propertyID = RXPropertyIDs.GroupAndChannel;
            var loader
                = @this.GetProperty(propertyID) as IGroupAndChannelSettingLoader;
            // Only the group and channel indexes come from the settings. The band is passed as
            // BandCode.Unknown.
            var task = loader.Load(
                BandCode.Unknown,
                receiverChannelSettings.Group.Value.Index,
                receiverChannelSettings.Channel.Value.Index);
            if (task == null)
            {
                Log.Warn("IGroupAndChannelSettingLoader.Load");
                return new LoadDevicePropertyResult(propertyID, Constants.TaskResultConstants.UndefinedError);
            }

            // Same blocking wait as in LoadAntAtt; the group and channel indexes are applied in
            // this single call.
            task.WaitUntilDone();

            return new LoadDevicePropertyResult(propertyID, task.Result);
        }

        internal static LoadDevicePropertyResult LoadEncryption(
            this IReceiverChannel @this,
            IReceiverChannelSettings receiverChannelSettings)
        {
            var propertyID = RXPropertyIDs.Encryption;
            var loader
                = @this.GetProperty(propertyID) as IEncryptionSettingLoader;
            // The mode and the password go to the device in one Load call.
            var task = loader.Load(
                receiverChannelSettings.EncryptionMode.Value,
                receiverChannelSettings.EncryptionPassword.Value);
            if (task == null)
            {
                Log.Warn("IEncryptionSettingLoader.Load");
                return new LoadDevicePropertyResult(propertyID, Constants.TaskResultConstants.UndefinedError);
            }

            task.WaitUntilDone();

            return new LoadDevicePropertyResult(propertyID, task.Result);
        }

        /// <summary>
        /// Logger named after the declaring type; all three methods use it.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
