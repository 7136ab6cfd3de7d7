/*
 * Extension methods on a portable base unit that find a receiver's channel, capture its settings
 * and write a settings object back to the device. Apply drives the write path. It sets antenna
 * attenuation first, branch A then branch B, through the IAntAttProperty editor, then sets each
 * remaining setting in a fixed order through ChangeValueSyncIfSupported. Every step blocks until
 * the device answers, and the first failure is returned at once, so settings already written stay
 * in place. Settings reported as no-function are skipped and counted as successes.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;

namespace Sony.WirelessStudio.Models
{
    internal static class PortableBaseUnitExtension
    {
        public static int ChannelIndexOf(this IPortableBaseUnit @this, IReceiver receiver)
        {
            if (receiver is null)
            {
                throw new ArgumentNullException("receiver");
            }

            // Linear scan that compares each channel's receiver with ==. For example, with 4
            // channels and the receiver on channel 2 the result is 2; if none match, the result is
            // -1.
            for (int i = 0, count = @this.NumberOfChannels; i < count; ++i)
            {
                if (@this.ReceiverAt(i) == receiver)
                {
                    return i;
                }
            }

            return -1;
        }

        public static PortableBaseUnitSettings CreateSettings(this IPortableBaseUnit @this)
        {
            var settings = new PortableBaseUnitSettings();
            // The maker fills the freshly created settings object from this unit before it is
            // returned.
            new PortableBaseUnitSettingsMaker(@this).Make(settings);
            return settings;
        }

        public static Result<IError[]> SetAntAtt(this IPortableBaseUnit @this, AntAttBranch branch, byte value)
        {
            // Edits one antenna branch, blocks on WaitUntilDone, and converts the task result into
            // a Result.
            return ((@this.GetProperty(PBPropertyIDs.AntAtt) as IAntAttProperty).EditAsync(branch, value).WaitUntilDone().Result).ToResult();
        }

        public static Result<IError[]> Apply(this IPortableBaseUnit @this, IPortableBaseUnitSettings settings)
        {
            var ret = @this.ApplyAntAtt(settings);
            if (ret.IsFailure())
            {
                return ret;
            }

            // Each value comes from the settings object's own property. The order of these steps
            // is the order in which the device receives the changes.
            ret = @this.ChangeValueSyncIfSupported(PBPropertyIDs.AntDCOut, settings.AntDCOut.Value).ToResult();
            if (ret.IsFailure())
            {
                return ret;
            }

            ret = @this.ChangeValueSyncIfSupported(PBPropertyIDs.AnalogOutputLevel, settings.AnalogOutputLevel.Value).ToResult();
            if (ret.IsFailure())
            {
                return ret;
            }

            ret = @this.ChangeValueSyncIfSupported(PBPropertyIDs.AesEbuLvl, settings.AesEbuLvl.Value).ToResult();
            if (ret.IsFailure())
            {
                return ret;
            }

            ret = @this.ChangeValueSyncIfSupported(PBPropertyIDs.WordSync, settings.WordSync.Value).ToResult();
            if (ret.IsFailure())
            {
                return ret;
            }

            ret = @this.ChangeValueSyncIfSupported(PBPropertyIDs.HPMonitorMode, settings.HPMonitorMode.Value).ToResult();
            if (ret.IsFailure())
            {
                return ret;
            }

            // The explicit string type argument makes the lookup look for string editors on the
            // name property.
            ret = @this.ChangeValueSyncIfSupported<string>(PBPropertyIDs.PBName, settings.PortableBaseUnitName.Value).ToResult();
            if (ret.IsFailure())
            {
                return ret;
            }

            ret = @this.ChangeValueSyncIfSupported(PBPropertyIDs.AlertFunctionSetting, settings.AlertFunctionSetting.Value).ToResult();
            if (ret.IsFailure())
            {
                return ret;
            }

            ret = @this.ChangeValueSyncIfSupported(PBPropertyIDs.QLSensitivity, settings.QLSensitivity.Value).ToResult();
            if (ret.IsFailure())
            {
                return ret;
            }

            // Reached only when every step above succeeded.
            return ResultConstants.SingleNonError;
        }

        public static Result<IError[]> ApplyAntAtt(this IPortableBaseUnit @this, IPortableBaseUnitSettings settings)
        {
            var ret = @this.ApplyAntAttBranch(AntAttBranch.A, settings.AntAttA);
            if (ret.IsFailure())
            {
                return ret;
            }

            ret = @this.ApplyAntAttBranch(AntAttBranch.B, settings.AntAttB);
            if (ret.IsFailure())
            {
                return ret;
            }

            return ResultConstants.SingleNonError;
        }

        public static Result<IError[]> ApplyAntAttBranch(this IPortableBaseUnit @this, AntAttBranch branch, IDeviceProperty<byte> branchProperty)
        {
            // A no-function branch is not written and counts as success.
            if (!branchProperty.IsNoFunction)
            {
                var ret = @this.SetAntAtt(branch, branchProperty.Value);
                if (ret.IsFailure())
                {
                    return ret;
                }
            }

            return ResultConstants.SingleNonError;
        }
    }
}
