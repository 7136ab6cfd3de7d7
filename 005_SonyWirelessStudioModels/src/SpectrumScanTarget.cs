/*
 * Runs one receiver channel's part of a spectrum scan. It holds a list of scan units and runs one
 * at a time on a background task, watching the StopRequested flag of the scan status it was given.
 * BackupSettings snapshots common and per-channel settings through overridable hooks, and
 * RestoreSettings writes them back, so BackupSettings must run first. lock(this) guards the unit
 * list, the running flag and the backup. A unit that fails on a dead receiver, or that ends while
 * a portable base unit's channel is inactive, sets StopRequested.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Threading.Tasks;
using System.Reflection;
using System.Collections.Generic;
using Sony.WirelessStudio.Models.Internal;
using IReceiver = Sony.WirelessStudio.ModelInterfaces.IReceiver;

namespace Sony.WirelessStudio.Models
{
    internal abstract class SpectrumScanTarget
    {
        public SpectrumScanTarget(IReceiver receiver, IReceiverChannel receiverChannel,
            MultipleSpectrumChannelScanStatus scanStatus)
        {
            if (receiver == null)
            {
                throw new ArgumentNullException("receiver");
            }

            if (receiverChannel == null)
            {
                throw new ArgumentNullException("receiverChannel");
            }

            if (scanStatus == null)
            {
                throw new ArgumentNullException("scanStatus");
            }

            Receiver = receiver;
            ReceiverChannel = receiverChannel;
            ScanStatus = scanStatus;

            ScanUnits = new List<SpectrumScanUnit>();
            InternalErrors = new List<IError>();
        }

        public IReceiver Receiver { get; }

        public IReceiverChannel ReceiverChannel { get; }

        /// <summary>
        /// Carries the spectrum-scan timeout and is used by the restore calls for band, group and
        /// channel, and common settings. The CodecMode restore does not pass it.
        /// </summary>
        private ChangeDevicePropertyOption ChangeDevicePropertyOption { get; } 
            = new ChangeDevicePropertyOption(Constants.DeviceStatusWait.TimeoutForSpectrumScan);

        public int ScanUnitCount
        {
            get
            {
                lock (this)
                {
                    return ScanUnits.Count;
                }
            }
        }

        /// <summary>
        /// Its StopRequested flag is read before and during each run, and it may be set here to
        /// halt scanning.
        /// </summary>
        private MultipleSpectrumChannelScanStatus ScanStatus { get; }

        private List<SpectrumScanUnit> ScanUnits { get; }

        private SpectrumScanBackup Backup { get; set; }

        /// <summary>
        /// Stays true from the moment ExecuteScanUnitsAsyncAt accepts a unit until that unit's
        /// background task ends, so at most one unit of this target runs at a time.
        /// </summary>
        private bool isRunning;

        public bool IsRunning
        {
            get
            {
                lock (this)
                {
                    return isRunning;
                }
            }
        }

        public IEnumerable<IError> Errors
        {
            get
            {
                // Returns an array copy taken under the list's own lock, so callers enumerate a
                // fixed snapshot.
                lock (InternalErrors)
                {
                    return InternalErrors.ToArray();
                }
            }
        }

        private List<IError> InternalErrors { get; }

        public SpectrumScanUnit ScanUnitAt(int index)
        {
            lock (this)
            {
                // Valid indices run from 0 to ScanUnitCount - 1; anything else throws instead of
                // returning null.
                if (index < 0 || ScanUnits.Count <= index)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return ScanUnits[index];
            }
        }

        public void AddScanUnit(SpectrumScanUnit scanUnit)
        {
            if (scanUnit == null)
            {
                throw new ArgumentNullException("scanUnit");
            }

            lock (this)
            {
                ScanUnits.Add(scanUnit);
            }
        }

        public void BackupSettings()
        {
            // The whole snapshot is built outside the lock and stored in one assignment, so Backup
            // never holds a half-built backup.
            var backup = new SpectrumScanBackup();

            BackupCommonSettings(Receiver, backup.CommonBackup);

            var numberOfChannels = Receiver.NumberOfChannels;
            for (var i = 0; i < numberOfChannels; ++i)
            {
                var receiverChannel = Receiver.ChannelAt(i);

                var channelBackup = new SpectrumScanChannelBackup();

                // Every channel of the receiver is backed up, not only the scanned one. The flag
                // tells the hook which channel is the scan target, found by reference comparison
                // with ReceiverChannel.
                BackupChannelSettings(receiverChannel, channelBackup, ReferenceEquals(receiverChannel, ReceiverChannel));

                // RestoreChannelSettings fetches backups by the same loop index, so they must be
                // added in channel order.
                backup.AddChannelBackup(channelBackup);
            }

            lock (this)
            {
                Backup = backup;
            }
        }

        /// <summary>
        /// Returns true only when the unit was handed to a background task, and false when a unit
        /// is already running or a stop was already requested. The range check throws before either
        /// test.
        /// </summary>
        public bool ExecuteScanUnitsAsyncAt(int index)
        {
            SpectrumScanUnit scanUnit;
            lock (this)
            {
                if (index < 0 || ScanUnits.Count <= index)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                if (isRunning == true)
                {
                    return false;
                }

                // Set before the stop check so a concurrent caller sees the target as busy; the
                // stop branch resets it at once.
                isRunning = true;

                if (ScanStatus.StopRequested == true)
                {
                    isRunning = false;

                    Log.InfoFormat("Unexecutable because scan stopped: {0}", Receiver.Name);

                    return false;
                }

                scanUnit = ScanUnits[index];

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        Log.InfoFormat("Start scan units: {0}", Receiver.Name);

                        // Checked again on the background thread because a stop may be requested
                        // between scheduling the task and the task starting.
                        lock (this)
                        {
                            if (ScanStatus.StopRequested == true)
                            {
                                isRunning = false;
                                Log.InfoFormat("End scan units by stop: {0}", Receiver.Name);
                                return;
                            }
                        }

                        // The unit runs outside the lock, so StopScanUnits and the getters can
                        // still take the lock while it scans.
                        var result = scanUnit.Execute(Receiver, ReceiverChannel, ScanStatus);

                        if (result.ResultCode == TaskResultCode.Error)
                        {
                            InternalErrors.AddRange(result.Errors);
                            // A failure on a receiver that is no longer alive stops the whole
                            // scan, while a failure on a live receiver only records its errors.
                            // The StopRequested test keeps a stop already in place from being
                            // logged again.
                            if (Receiver.Alive == false && ScanStatus.StopRequested == false)
                            {
                                Log.ErrorFormat("ScanStatus StopRequested. Receiver[{0}] is dead",
                                    Receiver.IPAddress.ToString());
                                ScanStatus.StopRequested = true;
                            }
                        }
                        else if (Receiver.Parent is PortableBaseUnit && ReceiverChannel.IsActive == false 
                            && ScanStatus.StopRequested == false)
                        {
                            // A unit that did not fail still stops the scan when the receiver's
                            // parent is a PortableBaseUnit and the scanned channel is no longer
                            // active.
                            Log.ErrorFormat("Abort. Receiver channel [{0},CH-{1}] is not active.",
                                    Receiver.IPAddress.ToString(), ReceiverChannel.ChannelIndex);
                            ScanStatus.StopRequested = true;
                        }


                        lock (this)
                        {
                            isRunning = false;
                        }

                        Log.InfoFormat("End scan units: {0}", Receiver.Name);
                    }
                    catch (Exception e)
                    {
                        Log.ErrorFormat("{0}", e.ToString());
                        throw;
                    } finally
                    {
                        // Resets the flag even when Execute throws, so the target is not left
                        // marked as running; the exception is logged and rethrown into the task.
                        lock (this)
                        {
                            isRunning = false;
                        }
                    }
                });


                return true;
            }
        }

        public void StopScanUnits()
        {
            // Does nothing unless a unit is running. When one is running, Stop is called on every
            // unit in the list, under the lock.
            Log.InfoFormat("{0}", Receiver.Name);

            lock (this)
            {
                if (isRunning == false)
                {
                    return;
                }

                foreach (var scanUnit in ScanUnits)
                {
                    scanUnit.Stop();
                }
            }
        }

        public void RestoreSettings()
        {
            // Writes back what BackupSettings stored. Common settings go first, then three passes
            // over all channels: group and channel together after band, and codec mode last. Each
            // pass covers every channel before the next begins, and any failure is logged and
            // skipped rather than ending the restore.
            Log.InfoFormat("Enter: IPAddress = {0}", Receiver.IPAddress);

            // 共通設定を復元する
            RestoreCommonSettings(Receiver, Backup.CommonBackup);

            // 全てのチャンネルの設定を復元する
            // チャンネルではBANDの復元を一番最初に行います。
            RestoreChannelSettings(
                delegate (IReceiverChannel receiverChannel, SpectrumScanChannelBackup channelBackup)
                {
                    var value = channelBackup.Band;
                    // A null entry means no band was backed up for this channel, so its band is
                    // left unchanged.
                    if (value != null)
                    {
                        if (receiverChannel.ChangeValueSync(RXPropertyIDs.ReceiverBand, value.Value, ChangeDevicePropertyOption)
                            .ResultCode == TaskResultCode.Error)
                        {
                            Log.ErrorFormat("ReceiverBand: ChannelIndex = {0}, Value = {1}",
                                receiverChannel.ChannelIndex, value.Value);
                        }
                    }
                });

            RestoreChannelSettings(
                delegate (IReceiverChannel receiverChannel, SpectrumScanChannelBackup channelBackup)
                {
                    var groupValue = channelBackup.Group;
                    if (groupValue != null)
                    {
                        var channelValue = channelBackup.Channel;

                        // Group and channel are changed in a single ChangeData call. The task is
                        // waited on so the next channel, and the codec pass after it, start only
                        // once it completes.
                        var task = ((IGroupAndChannelProperty)receiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel))
                            .ChangeData(groupValue.Value, channelValue.Value, false, ChangeDevicePropertyOption);
                        TaskExtension.WaitUntilDone(task);

                        if (task.Result.ResultCode == TaskResultCode.Error)
                        {
                            Log.ErrorFormat("GPCH: ChannelIndex = {0}, GP = {1}, CH = {2}", 
                                receiverChannel.ChannelIndex, groupValue.Value, channelValue.Value);
                        }
                    }
                });

            RestoreChannelSettings(
                delegate (IReceiverChannel receiverChannel, SpectrumScanChannelBackup channelBackup)
                {
                    var value = channelBackup.CodecMode;
                    if (value != null)
                    {
                        // Unlike the band and group passes, this call passes no
                        // ChangeDevicePropertyOption.
                        if (receiverChannel.ChangeValueSync(RXPropertyIDs.CodecMode, value.Value)
                            .ResultCode == TaskResultCode.Error)
                        {
                            Log.ErrorFormat("CodecMode: ChannelIndex = {0}, Value = {1}",
                                receiverChannel.ChannelIndex, value.Value);
                        }
                    }
                });

            Log.Info("Leave");
        }

        public void MarkReceiverAsScanTarget()
        {
            ((Internal.IReceiverStatus)Receiver.Status).IsSpectrumScanTarget = true;
        }

        public void UnmarkReceiverAsScanTarget()
        {
            ((Internal.IReceiverStatus)Receiver.Status).IsSpectrumScanTarget = false;
        }

        #region Functions

        /// <summary>
        /// Empty by default, so a subclass that does not override it backs up no common settings.
        /// </summary>
        protected virtual void BackupCommonSettings(IReceiver receiver, SpectrumScanCommonBackup commonBackup)
        {
        }

        /// <summary>
        /// Also empty by default; isScanTarget lets an override treat the scanned channel
        /// differently from the others.
        /// </summary>
        protected virtual void BackupChannelSettings(IReceiverChannel receiverChannel, SpectrumScanChannelBackup channelBackup, bool isScanTarget)
        {
        }

        protected void BackupGroupAndChannel(IReceiverChannel receiverChannel,
            SpectrumScanChannelBackup channelBackup)
        {
            // The as-cast gives null for any other property type, and the next line then throws.
            var property = receiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;

            channelBackup.Group = property.Group.Value.Index;
            channelBackup.Channel = property.Channel.Value.Index;
        }

        #endregion

        #region Functions for RestoreSettings

        private void RestoreCommonSettings(IReceiver receiver, SpectrumScanCommonBackup commonBackup)
        {
            // Each common setting is written only if it was backed up and the receiver currently
            // reports that property as enabled. Band block is restored before utility band.
            var bandBlockBackup = commonBackup.BandBlock;
            if (bandBlockBackup != null)
            {
                if (receiver.GetProperty(RXPropertyIDs.BandBlock).IsEnabled == true)
                {
                    if (receiver.ChangeValueSync(RXPropertyIDs.BandBlock, bandBlockBackup.Value, ChangeDevicePropertyOption)
                        .ResultCode == TaskResultCode.Error)
                    {
                        Log.ErrorFormat("BandBlock: Value = {0}", bandBlockBackup.Value);
                    }
                }
            }

            var utilityBandBackup = commonBackup.Band;
            if (utilityBandBackup != null)
            {
                if (receiver.GetProperty(RXPropertyIDs.UtilityBand).IsEnabled == true)
                {
                    if (receiver.ChangeValueSync(RXPropertyIDs.UtilityBand, utilityBandBackup.Value, ChangeDevicePropertyOption)
                        .ResultCode == TaskResultCode.Error)
                    {
                        Log.ErrorFormat("UtilityBand: Value = {0}", utilityBandBackup.Value);
                    }
                }
            }
        }

        private void RestoreChannelSettings(Action<IReceiverChannel, SpectrumScanChannelBackup> action)
        {
            // Pairs channel i with backup i for every channel the receiver reports now, so the
            // backup must hold at least that many entries.
            var numberOfChannels = Receiver.NumberOfChannels;
            for (var i = 0; i < numberOfChannels; ++i)
            {
                var receiverChannel = Receiver.ChannelAt(i);
                var channelBackup = Backup.ChannelBackupAt(i);

                action(receiverChannel, channelBackup);
            }
        }

        #endregion

        #region Logging

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
