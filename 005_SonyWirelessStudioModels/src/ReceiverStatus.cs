/*
 * Status record for one receiver. It owns a copy of the channel status list and the common status
 * passed in, and ties them to a DeviceIdentifier built from the device's IP address. Every
 * property getter and setter takes lock(this). Notifying setters compare under the lock and raise
 * PropertyChanged only after releasing it, and only on a real change. RegionErrorDetected and
 * UnsupportedVersionDetected are stored without notification. On an IP address change the
 * DeviceIdentifier is updated in place, so a ReceiverCommonStatus holding the same object sees the
 * new address.
 */
using System;
using System.Collections.Generic;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using IReceiverChannelStatus = Sony.WirelessStudio.ModelInterfaces.IReceiverChannelStatus;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="ModelInterfaces.IReceiverStatus"/>の実装クラスです。
    /// </summary>
    class ReceiverStatus : DeviceStatus, Internal.IReceiverStatus, ModelInterfaces.IReceiverStatus
    {
        /// <summary>
        /// Logger keyed by the declaring type, used for the DestinationCode, ChannelScanState and
        /// IsSpectrumScanTarget transition messages.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// <see cref="ReceiverStatus"/>の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="commonStatus">関連付ける<see cref="IReceiverCommonStatus"/>です。</param>
        /// <param name="alertStatus">関連付ける<see cref="IDeviceAlertStatus"/>です。</param>
        /// <param name="channelStatuses">関連付ける<see cref="IReceiverChannelStatus"/>の集合です。</param>
        public ReceiverStatus(IReceiverCommonStatus commonStatus, IEnumerable<IReceiverChannelStatus> channelStatuses,
            IDeviceAlertStatus alertStatus)
            : base(alertStatus)
        {
            if (commonStatus == null)
            {
                throw new ArgumentNullException("commonStatus");
            }
            if (channelStatuses == null)
            {
                throw new ArgumentNullException("channelStatuses");
            }

            // このStatus が生成されたら、まず関係する ReceiverCommonStatus と ChannelStatus を作らなければならない
            // その後で、このStatus のコンストラクタを呼び出す
            CommonStatus = commonStatus;
            // Copying into a new list fixes the channel set at construction, so later changes to
            // the caller's sequence do not affect NumberOfChannels or ChannelStatusAt.
            ChannelStatuses = new List<IReceiverChannelStatus>(channelStatuses);

            // IP Address が変わると DeviceID の Identity が変化する
            DeviceID = new DeviceIdentifier(IPAddress);

            // DeviceID must already exist here, which is why it is created first. Only the
            // concrete ReceiverCommonStatus and ReceiverChannelStatus types receive identifiers;
            // other implementations are left as they are.
            if (this.CommonStatus is ReceiverCommonStatus)
                (this.CommonStatus as ReceiverCommonStatus).DeviceID = this.DeviceID;
            // i is the position in ChannelStatuses, so the entry at index 2 gets
            // DeviceChannelIdentifier(DeviceID, 2). The counter advances for every entry,
            // including non-ReceiverChannelStatus ones, keeping indices aligned with
            // ChannelStatusAt.
            int i = 0;
            foreach (var chstatus in this.ChannelStatuses)
            {
                if (chstatus is ReceiverChannelStatus)
                    (chstatus as ReceiverChannelStatus).DeviceChannelID
                        = new DeviceChannelIdentifier(this.DeviceID, i);
                ++i;
            }
        }

        /// <summary>
        /// このステータスに関連付けている<see cref="IReceiverChannelStatus"/>の集合を取得します。
        /// </summary>
        List<IReceiverChannelStatus> ChannelStatuses { get; }

        /// <summary>
        /// <see cref="DestinationCode"/>を取得または設定します。
        /// </summary>
        public DestinationCode DestinationCode
        {
            get
            {
                lock (this)
                {
                    return destinationCode;
                }
            }
            set
            {
                // Returning early inside the lock skips both the log line and the event when the
                // value is unchanged. The event is raised outside the lock so handlers do not run
                // while it is held.
                bool raiseEvent = false;
                lock (this)
                {
                    if (destinationCode == value) return;
                    Log.DebugFormat("IPAddress={0} DestinationCode={1}->{2}", IPAddress, destinationCode, value);
                    destinationCode = value;
                    raiseEvent = true;
                }
                if (raiseEvent)
                {
                    this.RaisePropertyChanged("DestinationCode");
                }
            }
        }

        /// <summary>
        /// <see cref="CommonStatus"/>を取得します。
        /// </summary>
        public IReceiverCommonStatus CommonStatus { get; }

        /// <summary>
        /// <see cref="NumberOfChannels"/>を取得します。
        /// </summary>
        public int NumberOfChannels
        {
            get
            {
                lock (this)
                {
                    return ChannelStatuses.Count;
                }
            }
        }
        /// <summary>
        /// 指定されたインデックスに位置する<see cref="IReceiverChannelStatus"/>を取得します。
        /// </summary>
        /// <param name="channelIndex">取得する<see cref="IReceiverChannelStatus"/>のインデックスです。</param>
        public IReceiverChannelStatus ChannelStatusAt(int channelIndex)
        {
            lock (this)
            {
                // There is no range check, so an index outside 0 to NumberOfChannels-1 throws
                // ArgumentOutOfRangeException from the list.
                return ChannelStatuses[channelIndex];
            }
        }

        /// <summary>
        /// IP Address が変更されたら DeviceID にも適用する。
        /// </summary>
        protected override void OnIPAddressChanged()
        {
            // Mutates the existing identifier rather than replacing it, because DeviceID is
            // get-only and the same object was given to the common status in the constructor.
            DeviceID.IPAddress = IPAddress;
        }

        /// <summary>
        /// <see cref="IsMounted"/>を取得または設定します。
        /// </summary>
        /// <value>
        /// ステータスがマウント(true)かどうかを、それ以外(false)を示す値
        /// </value>
        public bool IsMounted
        {
            get
            {
                lock (this)
                {
                    return isMounted;
                }
            }
            set
            {
                bool raiseEvent = false;
                lock (this)
                {
                    // Same compare-then-notify pattern as DestinationCode, but without a log line.
                    if (isMounted != value)
                    {
                        isMounted = value;
                        raiseEvent = true;
                    }
                }
                if (raiseEvent)
                    this.RaisePropertyChanged("IsMounted");
            }
        }

        /// <summary>
        /// <see cref="ChannelScanState"/>を取得または設定します。
        /// </summary>
        public ChannelScanState ChannelScanState
        {
            get
            {
                lock (this)
                {
                    return channelScanState;
                }
            }
            set
            {
                bool raiseEvent = false;
                lock (this)
                {
                    if (channelScanState != value)
                    {
                        // Logs the old state, new state and device identifier at Info level before
                        // storing the new value.
                        Log.InfoFormat("[{0}] -> [{1}] : {2}", channelScanState, value, DeviceID);
                        channelScanState = value;
                        raiseEvent = true;
                    }
                }
                if (raiseEvent)
                {
                    this.RaisePropertyChanged("ChannelScanState");
                }
            }
        }

        /// <summary>
        /// スペクトラム取得対象かどうかを取得または設定します。
        /// </summary>
        public bool IsSpectrumScanTarget
        {
            get
            {
                lock (this)
                {
                    return isSpectrumScanTarget;
                }
            }
            set
            {
                bool raiseEvent = false;
                lock (this)
                {
                    if (isSpectrumScanTarget != value)
                    {
                        Log.InfoFormat("[{0}] -> [{1}] : {2}", isSpectrumScanTarget, value, DeviceID);
                        isSpectrumScanTarget = value;
                        raiseEvent = true;
                    }
                }
                if (raiseEvent)
                {
                    this.RaisePropertyChanged("IsSpectrumScanTarget");
                }
            }
        }

        /// <summary>
        /// Engineから得た地域とwsmsviewer.iniで指定した地域が異なっているか（LRレシーバはiniファイルの指定を無視しますので未チェック）
        /// </summary>
        public bool RegionErrorDetected
        {
            get
            {
                lock (this)
                {
                    return _regionErrorDetected;
                }
            }
            set
            {
                // Stored under the lock with no equality check and no change event, so readers
                // must poll the getter.
                lock (this)
                {
                    _regionErrorDetected = value;
                }
                // ConnectRetryError 表示と同様に button の controler IsEnabled を判定するタイミングに依存しているので、
                // RegionErrorDetected の変更通知はしない。
            }
        }

        /// <summary>
        /// EngineのWseReceiver.GetMetadata()で検知された未サポートのバージョンまたは、WSMSのメタデータ格納構造体の保存数を超えた場合
        /// </summary>
        public bool UnsupportedVersionDetected
        {
            get
            {
                lock (this)
                {
                    return _unsupportedVersionDetected;
                }
            }
            set
            {
                lock (this)
                {
                    _unsupportedVersionDetected = value;
                }
                // ConnectRetryError 表示と同様に button の control.IsEnabled を判定するタイミングに依存しているので、
                // UnsupportedVersionDetected の変更通知はしない。
            }
        }

        /// <summary>
        /// Backing fields, each read and written only inside lock(this) through its property.
        /// </summary>
        private DestinationCode destinationCode;
        private bool isMounted;
        private ChannelScanState channelScanState;
        private bool isSpectrumScanTarget;
        private bool _regionErrorDetected = false;
        private bool _unsupportedVersionDetected = false;

        private DeviceIdentifier DeviceID { get; }
    }
}
