/*
 * Extension methods on IReceiver that read single properties, write them back, and capture or
 * restore a whole receiver configuration. CreateSettings builds a ReceiverSettings snapshot
 * through ReceiverSettingsMaker and can also attach per-channel transmitter settings. Apply pushes
 * a settings object back in a fixed sequence and returns the first failed step's result. Antenna
 * attenuation is written per branch through ApplyAntAtt and ApplyAntAttBranch, which skip branches
 * that cannot be set. Most writers block until the device reports the change as done, so callers
 * wait for the whole sequence.
 */
using System.Diagnostics.CodeAnalysis;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// ReceiverExtension class
    /// </summary>
    internal static class ReceiverExtension
    {
        /// <summary>
        /// Update the transmitter information for online.
        /// As for forceUpdate whether you refresh the forced and information.
        /// </summary>
        /// <param name="this">this.</param>
        /// <param name="coreDeviceHandle">Core device handle</param>
        /// <param name="forceUpdate">Update the transmitter information forcibly.</param>
        public static void UpdateTransmitterInformationsForOnline(this IReceiver @this, uint coreDeviceHandle, bool forceUpdate = false)
        {
            // Pure delegation to the receiver's Status object; forceUpdate is passed through
            // unchanged and defaults to false.
            @this.Status.UpdateTransmitterInformationsForOnline(coreDeviceHandle, forceUpdate);
        }

        /// <summary>
        /// Destination get.
        /// </summary>
        /// <param name="this">this</param>
        /// <returns>If there is no destination, return DestinationInfo.Empty.</returns>
        public static DestinationInfo Destination(this IReceiver @this)
        {
            // The as cast yields null both when GetProperty returns null and when the property is
            // not an IDeviceProperty<DestinationInfo>, so either case falls back to
            // DestinationInfo.Empty instead of throwing.
            var property = @this.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>;
            if (property == null)
            {
                return DestinationInfo.Empty;
            }

            return property.Value;
        }

        /// <summary>
        /// Creation of the receiver settings.
        /// </summary>
        /// <param name="this">Receiver device.</param>
        /// <param name="withTransmitterSettings">Is including transmitter settings.</param>
        /// <returns>Return object.</returns>
        public static ReceiverSettings CreateSettings(this IReceiver @this, bool withTransmitterSettings)
        {
            // The settings object starts empty and is filled in place by the maker; nothing else
            // populates receiver-level values.
            var settings = new ReceiverSettings();

            var settingsMaker = new ReceiverSettingsMaker(@this);
            settingsMaker.Make(settings);

            if (withTransmitterSettings)
            {
                // The count comes from the freshly made settings rather than from the device, so
                // only channels the maker produced get transmitter settings.
                var n = settings.NumberOfChannelSettings;
                for (var i = 0; i < n; i++)
                {
                    var channelSettings = settings.ChannelSettingsAt(i);

                    var transmitterSettings = new TransmitterSettings();
                    // The same index i selects both the settings entry and the device channel, so
                    // channel settings are assumed to follow device channel order; for example,
                    // settings entry 2 receives the transmitter data read through ChannelAt(2).
                    var transmitterSettingsMaker = new TransmitterSettingsMaker(@this.ChannelAt(i));
                    transmitterSettingsMaker.Make(transmitterSettings);

                    channelSettings.TransmitterSettings = transmitterSettings;
                }
            }

            return settings;
        }

        /// <summary>
        /// Set destination.
        /// </summary>
        /// <param name="this">destination</param>
        /// <param name="value">用意のDestinationCode.</param>
        /// <returns>Set result </returns>
        public static Result<IError[]> SetDestination(this IReceiver @this, DestinationCode value)
        {
            // The value is written through the editor interface without waiting for the device,
            // and the method then returns the shared single-success result.
            var property = @this.GetProperty(RXPropertyIDs.Destination) as IDevicePropertyEditor<DestinationCode>;
            property.SetValue(value);

            return ResultConstants.SingleNonError;
        }

        /// <summary>
        /// Set destination.
        /// </summary>
        /// <param name="this">destination</param>
        /// <param name="value">用意のDestinationInfo.</param>
        /// <returns>Set result </returns>
        public static Result<IError[]> SetDestination(this IReceiver @this, DestinationInfo value)
        {
            // Same path as the DestinationCode overload, but the editor is requested for the
            // DestinationInfo type, which is also what Destination() reads back.
            var property = @this.GetProperty(RXPropertyIDs.Destination) as IDevicePropertyEditor<DestinationInfo>;
            property.SetValue(value);

            return ResultConstants.SingleNonError;
        }

        /// <summary>
        /// Receiver name setting.
        /// </summary>
        /// <param name="this">Receiver Device.</param>
        /// <param name="value">Receiver name.</param>
        /// <returns>Change result. </returns>
        public static Result<IError[]> SetReceiverName(this IReceiver @this, string value)
        {
            // ChangeValueSync waits for the device change before its outcome is turned into a
            // Result, so a failed rename is reported to Apply.
            return @this.ChangeValueSync(RXPropertyIDs.ReceiverName, value).ToResult();
        }

        /// <summary>
        /// Antenna attenuation setting.
        /// </summary>
        /// <param name="this">Receiver Device.</param>
        /// <param name="branch">Branching to set up.</param>
        /// <param name="value">Setting value.</param>
        /// <returns>Change result.</returns>
        public static Result<IError[]> SetAntAtt(this IReceiver @this, AntAttBranch branch, byte value)
        {
            // EditAsync starts the branch edit and WaitUntilDone blocks the calling thread until
            // it finishes; only then is its Result converted.
            return (@this.GetProperty(RXPropertyIDs.AntAtt) as IRXAntAttProperty).EditAsync(branch, value).WaitUntilDone().Result.ToResult();
        }

        /// <summary>
        /// Receiver settings applied.
        /// </summary>
        /// <param name="this">Receiver device.</param>
        /// <param name="settings">Receiver settings.</param>
        /// <returns>Reflection result.</returns>
        public static Result<IError[]> Apply(this IReceiver @this, IReceiverSettings settings)
        {
            // Steps run in a fixed order and each one returns immediately on failure, so
            // properties after the failed step keep their old device values while earlier ones
            // stay applied.
            Result<IError[]> result;
            // Destination goes first, before every other receiver property.
            result = @this.SetDestination(settings.Destination.Value);
            if (result.IsFailure())
            {
                return result;
            }
            // DiversitySetting and most later properties go through ChangeValueSyncIfSupported,
            // while destination, antenna attenuation and receiver name use the dedicated setters
            // above.
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.DiversitySetting, settings.DiversitySetting.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            // All four antenna branches are handled as one step; a failure in any branch stops
            // Apply here.
            result = @this.ApplyAntAtt(settings);
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.AntDCOut, settings.AntDCOut.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.WordSync, settings.WordSync.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.SetReceiverName(settings.ReceiverName.Value);
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.DelayAdjust, settings.DelayAdjust.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.BandBlock, settings.BandBlock.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            // The settings' Band value is written to the device under the UtilityBand property ID.
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.UtilityBand, settings.Band.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.AlertFunctionSetting, settings.AlertFunctionSetting.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.QLSensitivity, settings.QLSensitivity.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.DanteID, settings.DanteID.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.MonitoringMode, settings.MonitoringMode.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.SuboutSelect, settings.SuboutSelect.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ChangeValueSyncIfSupported(RXPropertyIDs.RXSettingLock, settings.RXSettingLock.Value).ToResult();
            if (result.IsFailure())
            {
                return result;
            }

            // The loop bound is the device's channel count, so the settings must hold at least
            // that many channel entries.
            var numberOfChannels = @this.NumberOfChannels;
            for (var n = 0; n < numberOfChannels; n++)
            {
                // Each channel Apply result is discarded, so channel-level outcomes do not change
                // what this method returns.
                @this.ChannelAt(n).Apply(settings.ChannelSettingsAt(n));
            }

            return ResultConstants.SingleNonError;
        }

        /// <summary>
        /// Antenna attenuation setting applied.
        /// </summary>
        /// <param name="this">Receiver device.</param>
        /// <param name="settings">Receiver settings.</param>
        /// <returns>Reflection result.</returns>
        public static Result<IError[]> ApplyAntAtt(this IReceiver @this, IReceiverSettings settings)
        {
            // Branches are written in the order A, B, C, D, and the first failure stops the
            // remaining branches.
            Result<IError[]> result;
            result = @this.ApplyAntAttBranch(AntAttBranch.A, settings.AntAttA);
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ApplyAntAttBranch(AntAttBranch.B, settings.AntAttB);
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ApplyAntAttBranch(AntAttBranch.C, settings.AntAttC);
            if (result.IsFailure())
            {
                return result;
            }
            result = @this.ApplyAntAttBranch(AntAttBranch.D, settings.AntAttD);
            if (result.IsFailure())
            {
                return result;
            }
            return ResultConstants.SingleNonError;
        }

        /// <summary>
        /// Antenna attenuation by branch setting applied.
        /// </summary>
        /// <param name="this">Receiver device.</param>
        /// <param name="branch">Target branch.</param>
        /// <param name="branchProperty">A branch property of antenna attenuation.</param>
        /// <returns>Reflection result.</returns>
        public static Result<IError[]> ApplyAntAttBranch(this IReceiver @this, AntAttBranch branch, IDeviceProperty<byte> branchProperty)
        {
            // Bridges the byte-typed branch properties held in IReceiverSettings to the overload
            // that can also read IsBlockedByOtherProperty.
            return @this.ApplyAntAttBranch(branch, branchProperty as IAntAttBranchProperty);
        }

        /// <summary>
        /// Antenna attenuation by branch setting applied.
        /// </summary>
        /// <param name="this">Receiver device.</param>
        /// <param name="branch">Target branch.</param>
        /// <param name="branchProperty">A branch property of antenna attenuation.</param>
        /// <returns>Reflection result.</returns>
        public static Result<IError[]> ApplyAntAttBranch(this IReceiver @this, AntAttBranch branch, IAntAttBranchProperty branchProperty)
        {
            // A branch with no function, or one blocked by another property, counts as success
            // without writing; for example, if AntAttC reports IsNoFunction, ApplyAntAtt moves
            // straight on to D.
            if (branchProperty.IsNoFunction || branchProperty.IsBlockedByOtherProperty)
            {
                return ResultConstants.SingleNonError;
            }

            // The stored byte is sent through SetAntAtt, which waits for the device edit to finish
            // before returning.
            var result = @this.SetAntAtt(branch, branchProperty.Value);
            if (result.IsFailure())
            {
                return result;
            }
            return ResultConstants.SingleNonError;
        }
    }
}
