/*
 * Exposes the AES/EBU level of the portable base unit as an editable device property. ChangeValue
 * checks the requested value against availability, any running task, enablement and the current
 * status. It then builds an offline or online change task according to DeviceStatus.RunningMode
 * and starts it through TaskContainer. Offline tasks send the command and write the value straight
 * into the common status. Online tasks send the command, request a status refresh and judge
 * success by comparing the refreshed status. Changes to the running mode, device model, alive flag
 * or the status value mark the cached enablement, availability or value dirty.
 */
using GalaSoft.MvvmLight.Messaging;
using log4net;
using log4net.Core;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class AesEbuLvlProperty :
        SelectablePortableBaseUnitPropertyBase<AesEbuLvl>,
        IDevicePropertyEditor<AesEbuLvl>,
        IDevicePropertyAsyncEditor<AesEbuLvl>,
        IDevicePropertyAsyncEditor,
        IDevicePropertySettingLoader<AesEbuLvl>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AesEbuLvlProperty(IConfiguration configuration,
            IPortableBaseUnitCommand pbCommand,
            IPortableBaseUnitStatus pbStatus)
            : base(configuration, pbCommand,
                pbStatus)
        {
        }

        /// <summary>
        /// Blocks the calling thread until the task from ChangeValue reports done; the task's
        /// result is discarded, so failures are not reported to the caller here.
        /// </summary>
        public void SetValue(AesEbuLvl value)
        {
            var task = ChangeValue(value, null);
            if (task == null)
            {
                return;
            }
            task.WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(AesEbuLvl value, object additionalInfo)
        {
            // Locking the instance serializes ChangeValue and Load, so the busy check and the
            // later ExecuteTask call cannot interleave with another change on the same property.
            lock (this)
            {
                // The checks run in a fixed order: availability, busy, enabled, unchanged. An
                // unavailable value therefore yields UnspecifiedErrorTask even while another task
                // is running.
                if (!ValueIsAvailable(value))
                {
                    Log.ErrorFormat("Not available : [{0}]", value);
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                // Only one change task may run at a time; callers can tell this case apart from
                // other failures because it returns BusyErrorTask rather than
                // UnspecifiedErrorTask.
                if (TaskContainer.RunningTask != null)
                {
                    Log.Error("Busy");
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsEnabled)
                {
                    Log.Error("Disabled");
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                // Requesting the value the status already holds completes at once, and no command
                // is sent to the device.
                if (ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                var task = CreateChangeTask(value);
                if (task == null)
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                // The lambda starts the task asynchronously and hands it to the container. When
                // ExecuteTask returns false, the caller gets UnspecifiedErrorTask instead of the
                // task that was created.
                if (!TaskContainer.ExecuteTask(() =>
                        {
                            var asyncTask = task as IAsyncExecutableTask;
                            asyncTask.ExecuteAsync();
                            return task;
                        }
                    ))
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// Delegates to the base SettingLoader_Load under the same lock as ChangeValue, so a load
        /// cannot overlap a change.
        /// </summary>
        public ITask<ITaskResult> Load(AesEbuLvl value, object additionalInfo)
        {
            lock (this)
            {
                return SettingLoader_Load(value, additionalInfo, false);
            }
        }

        /// <summary>
        /// Any running mode other than Offline or Online throws rather than returning an error
        /// task.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTask(AesEbuLvl value)
        {
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return CreateChangeTaskForOffline(value);

                case RunningMode.Online:
                    return CreateChangeTaskForOnline(value);

                default:
                    throw new InvalidOperationException("Invalid running mode");
            }
        }

        private ITask<ITaskResult> CreateChangeTaskForOffline(AesEbuLvl value)
        {
            // The command and status objects are copied into locals, so the lambda uses the
            // instances read when the task is built.
            var pbCommand = PortableBaseUnitCommand;
            var pbStatus = PortableBaseUnitStatus;
            return new SimpleOfflineChangeDevicePropertyTask(
                PBPropertyIDs.AesEbuLvl,
                () =>
                {
                    // If the command fails, the status is left untouched; on success the new value
                    // is written into the local status directly.
                    if (!pbCommand.AES_EBU_LVL_MIC(value))
                    {
                        return false;
                    }
                    pbStatus.CommonStatus.AesEbuLvl = value;
                    return true;
                });
        }

        private ITask<ITaskResult> CreateChangeTaskForOnline(AesEbuLvl value)
        {
            var pbCommand = PortableBaseUnitCommand;
            var pbStatus = PortableBaseUnitStatus;
            return new SimpleOnlineChangeDevicePropertyTask(
                PBPropertyIDs.AesEbuLvl,
                () =>
                {
                    // After a successful command, a status request is issued, and the second
                    // delegate reports completion once the refreshed status matches. For example,
                    // a request for _20dBFS_STEREO_LIMITER completes when CommonStatus.AesEbuLvl
                    // reads _20dBFS_STEREO_LIMITER.
                    if (!pbCommand.AES_EBU_LVL_MIC(value))
                    {
                        return false;
                    }
                    pbCommand.ExecuteStatusRequest();
                    return true;
                },
                () =>
                {
                    return pbStatus.CommonStatus.AesEbuLvl == value;
                },
                GetErrorBag() as IErrorBagEditor);
        }

        /// <summary>
        ///     有効／無効確認です。
        /// </summary>
        /// <remarks>
        ///     送信機設定の未対応の場合、IsNoFunction が true になります。
        /// </remarks>
        protected override bool CheckEnabled()
        {
            // An unsupported model is disabled in every mode. Offline, a supported model is always
            // enabled; online, it is enabled only while the device is alive.
            if (IsNoFunction)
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

        /// <summary>
        ///     機能の有無の確認です。
        /// </summary>
        protected override bool CheckNoFunction()
        {
            // Only the PB_01 model has this function; every other model reports IsNoFunction as
            // true.
            return DeviceStatus.DeviceModel != DeviceModel.PB_01;
        }

        /// <summary>
        ///     使用可能な値の作成表です。
        /// </summary>
        protected override List<AesEbuLvl> CreateAvailableValues()
        {
            // An unsupported model gets an empty list. A supported model gets these three values
            // in this order, and AdjustCurrentValue relies on _36dBFS_LINEAR being at index 0.
            var result = new List<AesEbuLvl>();
            if (IsNoFunction)
            {
                return result;
            }

            result.Add(AesEbuLvl._36dBFS_LINEAR);
            result.Add(AesEbuLvl._20dBFS_LINEAR);
            result.Add(AesEbuLvl._20dBFS_STEREO_LIMITER);
            return result;
        }

        /// <summary>
        ///     未定義値を取得します。
        /// </summary>
        protected override AesEbuLvl InvalidValue()
        {
            // Unknown serves as the undefined value for this property.
            return AesEbuLvl.Unknown;
        }

        /// <summary>
        ///     値と現在値が等しいかを判断します。
        /// </summary>
        protected override bool ValueIsCurrentValue(AesEbuLvl value)
        {
            // The comparison is made against the cached common status, not a fresh read from the
            // device.
            return value == PortableBaseUnitStatus.CommonStatus.AesEbuLvl;
        }

        /// <summary>
        ///     値が等しいかを判断します。
        /// </summary>
        protected override bool ValuesEqual(AesEbuLvl value1, AesEbuLvl value2)
        {
            return value1 == value2;
        }

        /// <summary>
        ///     Status からの読込を行った後に、使用可能な値に基づいて、現在値を補正します。
        /// </summary>
        /// <param name="availableValues">使用可能な値のリストです。<see cref="CreateAvailableValues"/> の結果です。</param>
        /// <returns>現在値のインデックスです。</returns>
        protected override int AdjustCurrentValue(IReadOnlyList<AesEbuLvl> availableValues)
        {
            var index = availableValues.FindIndex(x => x == AesEbuLvl._36dBFS_LINEAR);

            // The list is empty when the function is not supported, so no _36dBFS_LINEAR is found and -1
            // is returned without touching the status.
            if (index == -1)
            {
                return -1;
            }

            // When the value read from Status needs correcting, it is reset to _36dBFS_LINEAR, and
            // the status object is overwritten as well as the index being returned. With the list
            // built here (_36dBFS_LINEAR first) this returns index 0.
            PortableBaseUnitStatus.CommonStatus.AesEbuLvl = AesEbuLvl._36dBFS_LINEAR;

            return index;
        }

        /// <summary>
        ///     Status へ値をセットします。
        /// </summary>
        /// <param name="value">値。</param>
        protected override CommonResult SetLocalValue(AesEbuLvl value)
        {
            // Writes only the cached status, never the device, and always reports success.
            PortableBaseUnitStatus.CommonStatus.AesEbuLvl = value;
            return CommonResult.Succeeded;
        }

        /// <summary>
        ///     リモートデバイスへ値を送信します。
        /// </summary>
        /// <param name="value">値。</param>
        protected override CommonResult SendValueToRemove(AesEbuLvl value)
        {
            // Sends the value to the device without updating the cached status; the command's
            // boolean result is mapped to a CommonResult.
            return CommonResult.FromBool(PortableBaseUnitCommand.AES_EBU_LVL_MIC(value));
        }

        /// <summary>
        ///     さらに PropertyChanged を処理すべきかを判断します。
        ///     既定の処理は false を返します。
        /// </summary>
        /// <param name="propertyName">変更されたプロパティ名です。</param>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // Only these three status properties are passed on to OnDeviceStatusPropertyChanged;
            // every other name is ignored.
            switch (propertyName)
            {
                case nameof(DeviceStatus.RunningMode):
                case nameof(DeviceStatus.DeviceModel):
                case nameof(DeviceStatus.Alive):
                    return true;
                default:
                    return false;
            }
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(DeviceStatus.RunningMode):
                    // A running-mode change affects which CheckEnabled branch applies, so only
                    // enablement needs recomputing.
                    MakeIsEnabledDirty();
                    break;
                // CheckNoFunction depends on the model, and CheckEnabled reads IsNoFunction, so a
                // model change dirties both cached flags.
                case nameof(DeviceStatus.DeviceModel):
                    MakeIsEnabledDirty();
                    MakeIsNoFunctionDirty();
                    break;
                case nameof(DeviceStatus.Alive):
                    // Online enablement follows Alive, so losing or regaining the device refreshes
                    // IsEnabled.
                    MakeIsEnabledDirty();
                    break;
            }
        }

        /// <summary>
        ///     さらに PropertyChanged を処理すべきかを判断します。
        /// </summary>
        /// <param name="propertyName">変更されたプロパティ名です。</param>
        protected override bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            // Only the AesEbuLvl member of the common status is of interest to this property.
            switch (propertyName)
            {
                case nameof(IPortableBaseUnitCommonStatus.AesEbuLvl):
                    return true;
                default:
                    return false;
            }
        }

        protected override void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IPortableBaseUnitCommonStatus.AesEbuLvl):
                    // A status change to the level marks the cached value dirty so that it is read
                    // again from the status.
                    MakeValueDirty();
                    break;
            }
        }
    }
}
