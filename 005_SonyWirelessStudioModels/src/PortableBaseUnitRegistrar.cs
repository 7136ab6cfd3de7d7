/*
 * Registers a portable base unit and its mounted receivers in the device repository from a
 * WseDevicePB, or refreshes an already registered unit from a newer one. Register and Update both
 * hold a lock on the instance and run unit-level checks first. They then fill one ReceiverInfo per
 * channel through a fixed chain of check methods, whose flags (Available, IPAddressOmitted,
 * IPAddressConflict, CountOver, ConfigurationChanged) are read by the checks that follow and
 * finally turned into IError entries. Register creates the unit and children from a blueprint and
 * adds it as a root device. Update rewrites the existing unit's fields and then removes, refreshes
 * or creates its child receivers. Errors come back through the ref array and can accompany a
 * successful result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Reflection;
using log4net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.PBRegistration;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// PortableBaseUnitを登録、更新します。
    /// </summary>
    internal class PortableBaseUnitRegistrar
    {
        #region static members

        /// <summary>
        /// Logger for this type; it is written to only when removing a receiver fails during an
        /// update.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PortableBaseUnitRegistrar()
            : this(
                ServiceLocator.GetInstance<IEngine>(),
                ServiceLocator.GetInstance<IDeviceBlueprintProvider>(),
                ServiceLocator.GetInstance<IDeviceRepository>(),
                ServiceLocator.GetInstance<IOmittedIPAddressRepository>())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PortableBaseUnitRegistrar(IEngine engine,
            IDeviceBlueprintProvider deviceBlueprintProvider, IDeviceRepository deviceRepository, IOmittedIPAddressRepository omittedIPAddressRepository)
        {
            // Every dependency is checked before any is stored, and the parameterless constructor
            // routes its ServiceLocator results through these same checks.
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            if (deviceBlueprintProvider == null)
            {
                throw new ArgumentNullException("deviceBlueprintProvider");
            }

            if (deviceRepository == null)
            {
                throw new ArgumentNullException("deviceRepository");
            }

            if (omittedIPAddressRepository == null)
            {
                throw new ArgumentNullException("omittedIPAddressRepository");
            }

            Engine = engine;
            DeviceBlueprintProvider = deviceBlueprintProvider;
            DeviceRepository = deviceRepository;
            OmittedIPAddressRepository = omittedIPAddressRepository;
        }

        #endregion

        #region properties

        private IEngine Engine { get; }

        private IDeviceBlueprintProvider DeviceBlueprintProvider { get; }

        private IDeviceRepository DeviceRepository { get; }

        private IOmittedIPAddressRepository OmittedIPAddressRepository { get; }

        #endregion

        #region methods

        /// <summary>
        /// PortableBaseUnitを登録します。
        /// </summary>
        public IDevice Register(IDeviceBlueprint blueprint, WseDevicePB corePB, ref IError[] errors)
        {
            // Locking this instance serializes Register and Update on it, so the count checks and
            // the repository add cannot interleave with another call on the same registrar.
            lock (this)
            {
                var innerErrors = new List<IError>();

                // The unit-level check runs first; if it fails, only its single error is returned
                // and no receiver check runs.
                if (!CheckPBRegisterable(blueprint, innerErrors))
                {
                    errors = innerErrors.ToArray();

                    return null;
                }

                // Every channel gets a fresh ReceiverInfo because the check methods write flags
                // into each entry without null checks.
                var receiverInfos = new ReceiverInfo[PortableBaseUnit.NumberOfChannels];

                for (int offset = 0; offset < receiverInfos.Length; offset++)
                {
                    receiverInfos[offset] = new ReceiverInfo();
                }

                if (!CheckMountedReceiversRegisterable(blueprint, corePB, receiverInfos, innerErrors))
                {
                    errors = innerErrors.ToArray();

                    return null;
                }

                // Omitted-address and conflict errors do not stop registration, so they are
                // returned alongside the device; when there are none, the caller's errors array is
                // left as it was passed in.
                if (innerErrors.Count > 0)
                {
                    errors = innerErrors.ToArray();
                }

                // The blueprint must create an IPortableBaseUnit, because ReplaceReceiver is
                // called on the result for every channel below.
                var portableBaseUnit = blueprint.CreateDevice() as IPortableBaseUnit;

                for (int offset = 0; offset < receiverInfos.Length; offset++)
                {
                    IReceiver receiver = null;

                    // ReplaceReceiver is called for each offset, with null when
                    // ReceiverInfo.CanRegister is false or the child blueprint is missing or
                    // disabled, so every slot is set explicitly.
                    if (receiverInfos[offset].CanRegister())
                    {
                        var childBlueprint = blueprint.ChildAt(offset);

                        if (childBlueprint != null && childBlueprint.IsEnabled)
                        {
                            receiver = childBlueprint.CreateDevice() as IReceiver;
                        }
                    }

                    portableBaseUnit.ReplaceReceiver(offset, receiver);
                }

                // The unit enters the repository only after all its receiver slots are set, and
                // its status refresh runs after the add.
                DeviceRepository.AddRootDevice(portableBaseUnit);

                ((IDevice)portableBaseUnit).UpdateAllStatus();
                
                return portableBaseUnit;
            }
        }

        /// <summary>
        /// Runs three checks in order and stops at the first failure, each adding one error: an
        /// omitted address, an address already in use, then the PB count check given DeviceType.PB,
        /// 1 and MaximumNumberOfPortableBaseUnits.
        /// </summary>
        private bool CheckPBRegisterable(
            IDeviceBlueprint blueprint,
            List<IError> errors)
        {
            IError error = null;

            // The utility fills error through ref; one variable serves both checks because each
            // failure returns at once.
            if (DeviceRegistrationUtility.CheckIPAddressIsOmitted(blueprint.IPAddress, ref error))
            {
                errors.Add(error);
                return false;
            }

            if (DeviceRegistrationUtility.CheckIPAddressExists(blueprint.IPAddress, ref error))
            {
                errors.Add(error);
                return false;
            }

            if (DeviceRegistrationUtility.CheckThatNumberOfRegisteredDevicesIsOverLimit(DeviceType.PB, 1, DeviceConstants.MaximumNumberOfPortableBaseUnits))
            {
                errors.Add(CreateLocalError(DeviceRegistrationError.Code.OverMaximumCount, new DeviceRegistrationErrorInfo(DeviceType.PB, DeviceType.Unknown, DeviceConstants.MaximumNumberOfPortableBaseUnits)));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The order matters: Available is set first because every later check skips unmounted
        /// slots, and the omitted and conflict flags are set before the count check, which skips
        /// flagged slots, so only receivers that pass both count toward the limit. Omitted and
        /// conflict errors are added here but do not by themselves make the method return false;
        /// only CountOver does.
        /// </summary>
        private bool CheckMountedReceiversRegisterable(
            IDeviceBlueprint pbBlueprint,
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos,
            List<IError> errors)
        {
            int receiverCount = receiverInfos.Length;

            //----------------------------------------
            // DWRの有無確認
            //----------------------------------------
            for (int offset = 0; offset < receiverCount; offset++)
            {
                WseDeviceDWR core = corePB.GetAtReceiver(offset);

                // A slot counts as mounted only when a core device exists at that offset and
                // reports itself available.
                receiverInfos[offset].Available = core != null && core.Available;
            }

            //----------------------------------------
            // 使用できない IP Address のチェック
            //----------------------------------------
            CheckMountedReceiverIPAddressOmitted(corePB, receiverInfos);


            //----------------------------------------
            // Device とIP Addressのチェック
            //----------------------------------------
            CheckMountedReceiverIPAddressConflict(corePB, receiverInfos);

            //----------------------------------------
            // 登録済み Device 内での IP Address の確認
            //----------------------------------------
            CheckMountedReceiverIPAddressConflictInSlots(corePB, receiverInfos);

            //----------------------------------------
            // 登録可能台数を超えているかのチェック
            //----------------------------------------
            CheckMountedReceiverCountOver(corePB, receiverInfos);

            //----------------------------------------
            // 各種エラー情報の回収
            //----------------------------------------
            CollectIPAddressOmittedError(corePB, receiverInfos, errors);
            CollectIPAddressConflictError(corePB, receiverInfos, errors);

            //----------------------------------------
            // 登録可否を判定
            //----------------------------------------
            bool registerAble = EnumerableExtension.Find(receiverInfos, x => x.CountOver) == null;

            if (!registerAble)
            {
                errors.Add(CreateLocalError(DeviceRegistrationError.Code.OverMaximumCount, new DeviceRegistrationErrorInfo(DeviceType.DWR, DeviceType.PB, DeviceConstants.MaximumNumberOfReceivers)));
            }

            return registerAble;
        }

        private void CheckMountedReceiverIPAddressOmitted(
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos)
        {
            int receiverCount = receiverInfos.Length;

            for (int offset = 0; offset < receiverCount; offset++)
            {
                ReceiverInfo receiverInfo = receiverInfos[offset];

                if (receiverInfo.Available == false)
                {
                    // 装着されていない
                    continue;
                }

                WseDeviceDWR core = corePB.GetAtReceiver(offset);

                if (core == null)
                {
                    continue;
                }

                // IPAddress.Parse throws if the core's address string is not a valid address.
                if (OmittedIPAddressRepository.ConflictsIPAddress(IPAddress.Parse(core.IPAddress)))
                {
                    receiverInfo.IPAddressOmitted = true;
                }
            }
        }

        /// <summary>
        /// Flags a mounted slot whose address string equals the ToString form of any repository
        /// device's address; the comparison is textual, so the core string must use the same format
        /// as IPAddress.ToString to match.
        /// </summary>
        private void CheckMountedReceiverIPAddressConflict(
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos)
        {
            int receiverCount = receiverInfos.Length;
            // The device list is fetched once and reused for every slot.
            var devices = DeviceRepository.FindDevices(device => true);

            for (int offset = 0; offset < receiverCount; offset++)
            {
                ReceiverInfo receiverInfo = receiverInfos[offset];

                if (receiverInfo.Available == false)
                {
                    // 装着されていない
                    continue;
                }

                WseDeviceDWR core = corePB.GetAtReceiver(offset);

                if (core == null)
                {
                    continue;
                }

                string ipAddress = core.IPAddress;

                foreach (var device in devices)
                {
                    if (device.IPAddress.ToString().Equals(ipAddress))
                    {
                        receiverInfo.IPAddressConflict = true;
                        break;
                    }
                }

            }
        }

        private void CheckMountedReceiverIPAddressConflictInSlots(
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos)
        {
            int receiverCount = receiverInfos.Length;
            var ipAddresses = new HashSet<string>();

            for (int offset = 0; offset < receiverCount; offset++)
            {
                WseDeviceDWR core = corePB.GetAtReceiver(offset);

                if (core == null)
                {
                    continue;
                }

                if (ipAddresses.Contains(core.IPAddress))
                {
                    receiverInfos[offset].IPAddressConflict = true;
                }

                ipAddresses.Add(core.IPAddress);
            }
        }

        /// <summary>
        /// Counts already registered DWR devices, then walks the eligible slots and flags each one
        /// that would push the total past MaximumNumberOfReceivers. For example, if current were 30
        /// and the maximum were 32, the first two eligible slots would pass and the third and later
        /// ones would get CountOver.
        /// </summary>
        private void CheckMountedReceiverCountOver(
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos)
        {
            int receiverCount = receiverInfos.Length;
            int current = DeviceRegistrationUtility.NumberOfRegisteredDevices(DeviceType.DWR);
            int additional = 0;

            for (int offset = 0; offset < receiverCount; offset++)
            {
                ReceiverInfo receiverInfo = receiverInfos[offset];

                // Unmounted, omitted and conflicting slots are not counted, since they will not be
                // registered.
                if (receiverInfo.Available == false || receiverInfo.IPAddressOmitted || receiverInfo.IPAddressConflict)
                {
                    continue;
                }

                additional++;
                if (current + additional > DeviceConstants.MaximumNumberOfReceivers)
                {
                    receiverInfo.CountOver = true;
                    continue;
                }
            }
        }

        /// <summary>
        /// Adds at most one IPAddressOmitted error however many slots are flagged; the address set
        /// only decides whether that error is added and is not attached to it.
        /// </summary>
        private static void CollectIPAddressOmittedError(
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos,
            List<IError> errors)
        {
            int receiverCount = receiverInfos.Length;
            var ipAddresses = new HashSet<string>();

            for (int offset = 0; offset < receiverCount; offset++)
            {
                if (receiverInfos[offset].IPAddressOmitted == false)
                {
                    continue;
                }

                WseDeviceDWR core = corePB.GetAtReceiver(offset);

                if (core == null)
                {
                    continue;
                }

                ipAddresses.Add(core.IPAddress);
            }

            if (ipAddresses.Count > 0)
            {
                errors.Add(CreateLocalError(DeviceRegistrationError.Code.IPAddressOmitted));
            }
        }

        /// <summary>
        /// Adds one IPAddressConflicted error whose additional info lists the distinct conflicting
        /// address strings, so two slots sharing one address give a single entry.
        /// </summary>
        private static void CollectIPAddressConflictError(
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos,
            List<IError> errors)
        {
            int receiverCount = receiverInfos.Length;
            var conflictIPAddresses = new HashSet<string>();

            for (int offset = 0; offset < receiverCount; offset++)
            {
                if (receiverInfos[offset].IPAddressConflict == false)
                {
                    continue;
                }

                WseDeviceDWR core = corePB.GetAtReceiver(offset);

                if (core == null)
                {
                    continue;
                }

                conflictIPAddresses.Add(core.IPAddress);
            }

            if (conflictIPAddresses.Count > 0)
            {
                errors.Add(CreateLocalError(DeviceRegistrationError.Code.IPAddressConflicted, conflictIPAddresses.ToArray()));
            }
        }

        /// <summary>
        /// Adds one ConfigurationChanged error carrying the unit's current address and name if any
        /// slot is flagged. It runs before UpdateInternal, so the address is the one registered
        /// before this update, and UpdateInternal may later append new receivers to this same
        /// error's info.
        /// </summary>
        private static void CollectConfigurationChangedError(
            IPortableBaseUnit portableBaseUnit,
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos,
            List<IError> errors)
        {
            int receiverCount = receiverInfos.Length;
            bool configurationChanged = false;

            for (int offset = 0; offset < receiverCount; offset++)
            {
                if (receiverInfos[offset].ConfigurationChanged == false)
                {
                    continue;
                }
                else
                {
                    configurationChanged = true;
                    break;
                }
            }

            if (configurationChanged == true)
            {
                errors.Add(
                    CreateLocalError(PBRegistrationError.Code.ConfigurationChanged,
                    new PBConfigurationChangedInfo()
                    {
                        IPAddress = portableBaseUnit.IPAddress.ToString(),
                        PBName = portableBaseUnit.Name,
                    }));
            }
        }

        /// <summary>
        /// PortableBaseUnitを更新します。
        /// </summary>
        public bool Update(IPortableBaseUnit portableBaseUnit, WseDevicePB corePB, ref IError[] errors)
        {
            // The same per-instance lock as Register, so updates and registrations on this
            // registrar run one at a time.
            lock (this)
            {
                var innerErrors = new List<IError>();

                if (!CheckPBUpdatable(portableBaseUnit, corePB, innerErrors))
                {
                    errors = innerErrors.ToArray();

                    return false;
                }

                var receiverInfos = new ReceiverInfo[PortableBaseUnit.NumberOfChannels];

                for (int offset = 0; offset < receiverInfos.Length; offset++)
                {
                    receiverInfos[offset] = new ReceiverInfo();
                }

                if (!CheckMountedReceiversUpdatable(portableBaseUnit, corePB, receiverInfos, innerErrors))
                {
                    errors = innerErrors.ToArray();

                    return false;
                }

                // Unlike Register, errors is always assigned once the checks pass, as an empty
                // array when nothing was collected.
                UpdateInternal(portableBaseUnit, corePB, receiverInfos, innerErrors);

                errors = innerErrors.ToArray();

                return true;
            }
        }

        /// <summary>
        /// Parses the new address reported by corePB, rejects it if omitted, and rejects it if any
        /// repository device other than this unit has the same address. Here the comparison is by
        /// IPAddress value, unlike the string comparison the receiver checks use.
        /// </summary>
        private bool CheckPBUpdatable(
            IPortableBaseUnit portableBaseUnit,
            WseDevicePB corePB,
            List<IError> errors)
        {
            IError error = null;
            var ipAddress = IPAddress.Parse(corePB.IPAddress);

            if (DeviceRegistrationUtility.CheckIPAddressIsOmitted(ipAddress, ref error))
            {
                errors.Add(error);
                return false;
            }

            var devices = DeviceRepository.FindDevices(x => (x != portableBaseUnit));

            foreach (var device in devices)
            {
                if (device.IPAddress.Equals(ipAddress))
                {
                    errors.Add(CreateLocalError(DeviceRegistrationError.Code.IPAddressConflicted));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same chain as registration, with one addition: the configuration-change check runs after
        /// the omitted check because it reads IPAddressOmitted. The conflict and count checks here
        /// exclude this unit itself, so its existing receivers do not count against their own
        /// update.
        /// </summary>
        private bool CheckMountedReceiversUpdatable(
            IPortableBaseUnit portableBaseUnit,
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos,
            List<IError> errors)
        {
            int receiverCount = receiverInfos.Length;

            //----------------------------------------
            // エンジンから MountedReceiver の情報を取得
            //----------------------------------------
            for (int offset = 0; offset < receiverCount; offset++)
            {
                WseDeviceDWR core = corePB.GetAtReceiver(offset);

                receiverInfos[offset].Available = core != null && core.Available;
            }

            //----------------------------------------
            // 使用できない IP Address のチェック
            //----------------------------------------
            CheckMountedReceiverIPAddressOmitted(corePB, receiverInfos);


            //----------------------------------------
            // エンジンからPBの情報を取得
            //----------------------------------------
            CheckMountedReceiverConfigurationChanged(portableBaseUnit, corePB, receiverInfos);


            //----------------------------------------
            // Device とIP Addressのチェック
            //----------------------------------------
            CheckMountedReceiverIPAddressConflictForUpdating(portableBaseUnit, corePB, receiverInfos);

            //----------------------------------------
            // 登録済み Device 内でのIP Addressのチェック
            //----------------------------------------
            CheckMountedReceiverIPAddressConflictInSlots(corePB, receiverInfos);


            //----------------------------------------
            // 登録可能台数を超えているかのチェック
            //----------------------------------------
            CheckMountedReceiverCountOverForUpdating(portableBaseUnit, corePB, receiverInfos);

            //----------------------------------------
            // 各種エラー情報の回収
            //----------------------------------------
            CollectIPAddressOmittedError(corePB, receiverInfos, errors);
            CollectIPAddressConflictError(corePB, receiverInfos, errors);
            // As in registration, a count over the limit adds an OverMaximumCount error and the
            // method returns false.
            CollectConfigurationChangedError(portableBaseUnit, corePB, receiverInfos, errors);

            //----------------------------------------
            // 登録可否を判定
            //----------------------------------------
            var error = EnumerableExtension.Find(receiverInfos, receiverInfo => receiverInfo.CountOver);
            bool registerAble = error == null;

            if (registerAble == false)
            {
                errors.Add(CreateLocalError(DeviceRegistrationError.Code.OverMaximumCount, new DeviceRegistrationErrorInfo(DeviceType.DWR, DeviceType.PB, DeviceConstants.MaximumNumberOfReceivers)));
                return false;
            }

            return true;
        }

        private void CheckMountedReceiverConfigurationChanged(
            IPortableBaseUnit portableBaseUnit,
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos)
        {
            int receiverCount = receiverInfos.Length;

            for (int offset = 0; offset < receiverCount; offset++)
            {
                ReceiverInfo receiverInfo = receiverInfos[offset];

                if (receiverInfo.Available == false)
                {
                    // 装着されていない
                    continue;
                }

                WseDeviceDWR core = corePB.GetAtReceiver(offset);

                if (core == null)
                {
                    continue;
                }

                IReceiver receiver = portableBaseUnit.ReceiverAt(offset);

                // The comparison is between the core's address string and the ToString form of the
                // registered address.
                if (receiver == null || !string.Equals(core.IPAddress, receiver.IPAddress.ToString()))
                {
                    if (receiverInfo.IPAddressOmitted == false)
                    {
                        receiverInfo.ConfigurationChanged = true;
                    }
                }
            }

            for (int offset = 0; offset < receiverCount; offset++)
            {
                ReceiverInfo receiverInfo = receiverInfos[offset];

                if (receiverInfo.Available == false && (portableBaseUnit.ReceiverAt(offset) != null))
                {
                    receiverInfo.ConfigurationChanged = true;
                }
            }
        }

        private void CheckMountedReceiverIPAddressConflictForUpdating(
            IPortableBaseUnit portableBaseUnit,
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos)
        {
            int receiverCount = receiverInfos.Length;
            // Only root devices other than this unit are fetched; each is then searched with
            // TreeNodeUtility.Find for a matching address.
            var devices = DeviceRepository.FindRootDevices(x => (x != portableBaseUnit));

            for (int offset = 0; offset < receiverCount; offset++)
            {
                ReceiverInfo receiverInfo = receiverInfos[offset];

                if (receiverInfo.Available == false)
                {
                    // 装着されていない
                    continue;
                }

                WseDeviceDWR core = corePB.GetAtReceiver(offset);

                if (core == null)
                {
                    continue;
                }

                string ipAddress = core.IPAddress;

                foreach (var device in devices)
                {
                    var hit = TreeNodeUtility.Find(device, true, x => string.Equals(ipAddress, x.IPAddress.ToString()));
                    // Any match in a root's search flags the slot, and the remaining roots are
                    // skipped.
                    if (hit.Count() > 0)
                    {
                        receiverInfo.IPAddressConflict = true;
                        break;
                    }
                }
            }
        }

        private void CheckMountedReceiverCountOverForUpdating(
            IPortableBaseUnit portableBaseUnit,
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos)
        {
            int receiverCount = receiverInfos.Length;
            // DWR devices whose parent is this unit are left out of current, because its receivers
            // that remain eligible are counted again in additional; counting them in both would
            // reach the limit early.
            int current = DeviceRepository.FindDevices(x => x.Type == DeviceType.DWR && x.ParentDevice != portableBaseUnit).Count();
            int additional = 0;

            for (int offset = 0; offset < receiverCount; offset++)
            {
                ReceiverInfo receiverInfo = receiverInfos[offset];

                if (receiverInfo.Available == false || receiverInfo.IPAddressOmitted || receiverInfo.IPAddressConflict)
                {
                    continue;
                }

                additional++;
                if (current + additional > DeviceConstants.MaximumNumberOfReceivers)
                {
                    receiverInfo.CountOver = true;
                    continue;
                }
            }
        }

        /// <summary>
        /// Updates the unit's model, address and handle first, then removes receivers from slots
        /// that can no longer register, then refreshes or creates a receiver for each registrable
        /// slot. Receivers that are new or whose model or handle changed are gathered and reported
        /// through a single ConfigurationChanged error, merged into one that was already collected
        /// if present.
        /// </summary>
        private void UpdateInternal(
            IPortableBaseUnit portableBaseUnit,
            WseDevicePB corePB,
            ReceiverInfo[] receiverInfos,
            List<IError> innerErrors)
        {
            //----------------------------------------
            // パーティ・シーケンス管理部より PB の情報を更新
            //----------------------------------------
            portableBaseUnit.Model = corePB.Model.FromEngine();
            portableBaseUnit.IPAddress = IPAddress.Parse(corePB.IPAddress);
            portableBaseUnit.CoreDeviceHandle = corePB.Handle;

            int receiverCount = receiverInfos.Length;

            //----------------------------------------
            // Deviceを差し替え
            //----------------------------------------
            for (int offset = 0; offset < receiverCount; offset++)
            {
                ReceiverInfo receiverInfo = receiverInfos[offset];
                IReceiver receiver = portableBaseUnit.ReceiverAt(offset);

                if (receiver != null && receiverInfo.CanRegister() == false)
                {
                    //----------------------------------------
                    // 単純に切り離して外す
                    //----------------------------------------
                    bool ret = DeviceRepository.RemoveDevice(receiver);
                    // A failed removal is only logged; the update carries on and Update still
                    // returns true.
                    if(!ret)
                    {
                        Log.WarnFormat("DeviceRepository.RemoveDevice failed. IPAddress={0} DeviceModel={1}", receiver.IPAddress, receiver.Model);
                    }
                }
            }

            //----------------------------------------
            // Deviceを生成
            //----------------------------------------
            var newChildReceivers = new List<IReceiver>();
            // One blueprint is created up front, and its ChildAt(offset) supplies the template for
            // each slot that has no receiver.
            var receiverBlueprint = DeviceBlueprintProvider.CreateDeviceBlueprint(DeviceType.PB);

            for (int offset = 0; offset < receiverCount; offset++)
            {
                if (!receiverInfos[offset].CanRegister())
                {
                    continue;
                }

                var core = corePB.GetAtReceiver(offset);
                // A slot that passed CanRegister but has no core device at that offset is skipped
                // and left unchanged.
                if (core == null)
                {
                    continue;
                }

                IPAddress ipAddress = IPAddress.Parse(core.IPAddress);
                var deviceModel = core.Model.FromEngine();

                bool isReceiverChanged = false;

                var receiver = portableBaseUnit.ReceiverAt(offset);
                if (receiver != null)
                {
                    // An existing receiver counts as changed only when its model or core handle
                    // differs; a change of address alone is applied below but not reported.
                    if ((receiver.Model != deviceModel) || (receiver.CoreDeviceHandle != core.Handle))
                    {
                        isReceiverChanged = true;
                    }

                    //----------------------------------------
                    // パーティ・シーケンス管理部より情報を更新
                    //----------------------------------------
                    receiver.IPAddress = ipAddress;
                    receiver.Model = deviceModel;
                    receiver.CoreDeviceHandle = core.Handle;
                }
                else
                {
                    // The child blueprint is filled with the core's address, model and handle
                    // before CreateDevice, and ReplaceDevice puts the result at this offset under
                    // the unit.
                    var replaceDeviceBlueprint  = receiverBlueprint.ChildAt(offset); ;
                    replaceDeviceBlueprint.IPAddress = ipAddress;
                    replaceDeviceBlueprint.DeviceModel = deviceModel;
                    replaceDeviceBlueprint.CoreDeviceHandle = core.Handle;

                    var replaceDevice = replaceDeviceBlueprint.CreateDevice();
                    DeviceRepository.ReplaceDevice(offset, replaceDevice, portableBaseUnit);

                    receiver = replaceDevice as IReceiver;

                    // A newly created device is reported only if it is an IReceiver.
                    if (receiver != null)
                    {
                        isReceiverChanged = true;
                    }
                }

                if (isReceiverChanged)
                {
                    // 新規登録したReceiverをエラー情報に詰める
                    newChildReceivers.Add(receiver);
                }
            }


            // The new receivers are appended to an existing ConfigurationChanged error so the
            // caller sees one such error. If that error's info is not a
            // PBConfigurationChangedInfo, the new receivers are not reported.
            if (newChildReceivers.Count > 0)
            {
                // 既にエラーとして作られたいるか？
                var error = innerErrors.Find(err => (err.Domain == PBRegistrationError.Domain) && (err.Code == (int)PBRegistrationError.Code.ConfigurationChanged));
                if (error != null)
                {
                    var info = error.AdditionalInfo as PBConfigurationChangedInfo;
                    if (info != null)
                    {
                        if (info.NewChildReceivers == null)
                        {
                            info.NewChildReceivers = new List<IReceiver>();
                        }

                        info.NewChildReceivers.AddRange(newChildReceivers);
                    }
                }
                else
                {
                    innerErrors.Add(
                        CreateLocalError(PBRegistrationError.Code.ConfigurationChanged,
                        new PBConfigurationChangedInfo()
                        {
                            IPAddress = portableBaseUnit.IPAddress.ToString(),
                            PBName = portableBaseUnit.Name,
                            NewChildReceivers = newChildReceivers,
                        }));
                }
            }
        }

        /// <summary>
        /// The two overloads choose the error domain from the enum type of the code, and pass the
        /// code to ErrorUtility as an int.
        /// </summary>
        private static IError CreateLocalError(DeviceRegistrationError.Code errorCode, object additionalInfo = null)
        {
            return ErrorUtility.CreateError(DeviceRegistrationError.Domain, (int)errorCode, additionalInfo);
        }

        private static IError CreateLocalError(PBRegistrationError.Code errorCode, object additionalInfo = null)
        {
            return ErrorUtility.CreateError(PBRegistrationError.Domain, (int)errorCode, additionalInfo);
        }

        #endregion
    }
}
