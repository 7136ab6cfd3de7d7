/*
 * Provides a receiver channel's search state in two forms. RXSearchProperty_old derives the value
 * from channel metadata through the generic property base and gives NotSearch unless online with a
 * live receiver. RXSearchProperty holds its own value instead. A Search report in the metadata
 * from a live receiver sets it to Search and starts a ten-second timer, and either the timer's
 * expiry or the receiver going dead returns it to NotSearch. Its handlers change the field and the
 * timer under a lock and raise the Value notification after releasing it. Initialize must
 * subscribe to the status objects first, and Cleanup stops the timer and unsubscribes.
 */
using System.ComponentModel;
using System.Timers;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.Models.Utilities;
using IReceiverStatus = Sony.WirelessStudio.ModelInterfaces.IReceiverStatus;
using IReceiverChannelStatus = Sony.WirelessStudio.ModelInterfaces.IReceiverChannelStatus;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    #region Internal

    /// <summary>
    /// TransceiverSettingのRXSearchの状態を管理するクラスです。
    /// </summary>
    internal class RXSearchProperty_old : GenericReceiverChannelPropertyBase<RXSearch>
    {
        /// <summary>
        /// RXSearchPropertyのインスタンスを生成します。
        /// </summary>
        /// <param name="configuration">Configuration。</param>
        /// <param name="receiverCommand">ReceiverCommand。</param>
        /// <param name="receiverStatus">ReceiverStatus。</param>
        /// <param name="receiverChannelStatus">ReceiverChannelStatus。</param>
        public RXSearchProperty_old(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
        }

        protected override RXSearch GetValue()
        {
            // NOTE：オフラインモードならデフォルト値(= RXSearch.NotSearch)。
            if (this.DeviceStatus.OnlineMode == true &&
                this.ReceiverStatus.Alive == true)
            {
                // Both conditions must hold: online with a dead receiver also yields NotSearch.
                return this.ReceiverChannelStatus.Metadata.RXSearch;
            }
            else
            {
                return RXSearch.NotSearch;
            }
        }
        
        protected override bool ValuesEqual(RXSearch value1, RXSearch value2)
        {
            return value1 == value2;
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(
            string propertyName)
        {
            return
                (propertyName == "RunningMode") ||
                (propertyName == "Alive");
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            // Running mode and liveness both feed GetValue, so a change in either marks the value
            // for recomputation.
            switch (propertyName)
            {
                case "RunningMode":
                    this.MakeValueDirty();
                    break;

                case "Alive":
                    this.MakeValueDirty();
                    break;
            }
        }

        protected override bool ShouldHandleReceiverChannelMetadataPropertyChanged(
            string propertyName)
        {
            return
                (propertyName == "RXSearch");
        }

        protected override void OnReceiverChannelMetadataPropertyChanged(
            string propertyName)
        {
            // Only the metadata RXSearch field affects this value.
            switch (propertyName)
            {
                case "RXSearch":
                    this.MakeValueDirty();
                    break;
            }
        }
    }



    /// <summary>
    /// Has no command path and no enable logic: the three flags are constant false, and Value is
    /// the field the handlers and timer manage.
    /// </summary>
    internal class RXSearchProperty: ObservableObject, IDeviceProperty<RXSearch>, IInitialize, GalaSoft.MvvmLight.ICleanup
    {
        
        /// <summary>
        /// 値。
        /// </summary>
        private RXSearch _value;

        /// <summary>
        /// RXSearchPropertyのインスタンスを生成します。
        /// </summary>
        /// <param name="receiverStatus">ReceiverStatus。</param>
        /// <param name="receiverChannelStatus">ReceiverChannelStatus。</param>
        public RXSearchProperty(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
        {
            this.ReceiverStatus = receiverStatus;
            this.ReceiverChannelStatus = receiverChannelStatus;

            // Fixed at the ten-second default; nothing in this class changes it afterwards.
            this.TimerInterval = DefaultTimerInterval;
        }

        #region IDeviceProperty implimentation

        /// <summary>
        /// プロパティが有効であるかを取得します。
        /// </summary>
        public bool IsEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// プロパティが機無しであるかを取得します。
        /// </summary>        
        public bool IsNoFunction
        {
            get { return false; }
        }

        /// <summary>
        /// プロパティにデータがないか（無効であるか）を取得します。
        /// </summary>        
        public bool IsNoData
        {
            get { return false; }
        }

        /// <summary>
        /// プロパティ値を取得します。
        /// </summary>        
        public RXSearch Value
        {
            get
            {
                lock (this)
                {
                    // Returns the field as a handler last set it; nothing is computed on read.
                    return this._value;
                }
            }
        }

        #endregion


        private IReceiverStatus ReceiverStatus { get; }
        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        /// <summary>
        /// Non-null while a countdown runs. StartTimer and StopTimer test it so that repeated calls
        /// do nothing.
        /// </summary>
        private System.Timers.Timer Timer { get; set; }
        private int TimerInterval { get; }

        /// <summary>
        /// インタフェース呼び出しでプロパティを初期化します。
        /// </summary>
        public void Initialize()
        {
            // Until this runs, neither handler fires and the value keeps its initial default.
            PropertyChangedEventHelper.Observe(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(ReceiverChannelStatus.Metadata, this.ReceiverChannelMetadata_PropertyChanged);
        }

        /// <summary>
        /// クリーンアップ。
        /// </summary>
        public void Cleanup()
        {
            // Stopping also detaches the Elapsed handler before the status subscriptions are
            // removed.
            this.StopTimer();

            PropertyChangedEventHelper.Unobserve(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.ReceiverChannelStatus.Metadata, this.ReceiverChannelMetadata_PropertyChanged);
        }




        /// <summary>
        /// Milliseconds, as System.Timers.Timer.Interval expects: 10 * 1000 = 10,000 ms, which is
        /// ten seconds.
        /// </summary>
        private static readonly int DefaultTimerInterval = 10 * 1000;


        /// <summary>
        /// 値を設定します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <returns>プロパティ.Valueを上げるべきかどうか。</returns>
        private bool SetValue(RXSearch value)
        {
            // Returns true only on a real change, so callers raise Value once per transition and
            // never for a repeated write of the same state.
            if (this._value != value)
            {
                this._value = value;
                return true;
            }

            return false;
        }




        /// <summary>
        /// タイマーを開始します。
        /// </summary>
        private void StartTimer()
        {
            // A running countdown is kept, not restarted; a caller that wants a fresh ten seconds
            // must stop the timer first.
            if (this.Timer != null)
            {
                return;
            }

            this.Timer = new System.Timers.Timer();
            this.Timer.Interval = this.TimerInterval;
            this.Timer.Elapsed += this.Timer_Elapsed;
            this.Timer.Start();
        }

        /// <summary>
        /// タイマーを停止します。
        /// </summary>
        private void StopTimer()
        {
            if (this.Timer == null)
            {
                return;
            }

            // The handler is detached and the reference cleared, so the next StartTimer builds a
            // new timer.
            this.Timer.Elapsed -= this.Timer_Elapsed;
            this.Timer.Stop();
            this.Timer = null;
        }

        #region Event Handlers

        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool isValueUpdated = false;
            bool updateRXSearchRequire = false;

            lock (this)
            {
                bool restartTimerRequire = false;

                switch (e.PropertyName)
                {
                    case "Alive":
                        // A dead receiver ends searching at once: the timer is cancelled, the
                        // value goes to NotSearch, and the metadata is reset after the lock is
                        // released.
                        if (!this.ReceiverStatus.Alive)
                        {
                            this.StopTimer();
                            isValueUpdated = this.SetValue(RXSearch.NotSearch);
                            updateRXSearchRequire = true;
                        }
                        break;

                    // オフラインにはPowerSW信号は届かないので、復帰対策。
                    case "RunningModeState":
                        // On ChangingOnlineToOffline with the receiver alive and metadata still Search,
                        // the countdown restarts from ten seconds.
                        if (((Internal.IDeviceStatus)this.ReceiverStatus).RunningModeState == RunningModeState.ChangingOnlineToOffline &&
                             this.ReceiverStatus.Alive && 
                             this.ReceiverChannelStatus.Metadata.RXSearch == RXSearch.Search)
                        {
                            restartTimerRequire = true;
                        }
                        break;

                    // オフラインにはPowerSW信号は届かないので、復帰対策。
                    case "IsRunningConnectTask":
                        // When a connect task finishes with a live receiver whose metadata still
                        // says Search, the countdown restarts, just as in the RunningModeState
                        // case.
                        if(!this.ReceiverStatus.IsRunningConnectTask &&
                            this.ReceiverStatus.Alive &&
                            this.ReceiverChannelStatus.Metadata.RXSearch == RXSearch.Search)
                        {
                            restartTimerRequire = true;
                        }
                        break;
                }

                if (restartTimerRequire)
                {
                    // Stop comes before Start because StartTimer ignores a running timer. Example:
                    // seven seconds into a countdown, this gives a fresh ten seconds.
                    this.StopTimer();
                    this.StartTimer();
                    isValueUpdated = this.SetValue(RXSearch.Search);
                }
            }

            // Raised only after the lock is released, and only when SetValue reported a change.
            if (isValueUpdated)
            {
                this.RaisePropertyChanged("Value");
            }

            if (updateRXSearchRequire)
            {
                // Writing the metadata outside the lock raises a RXSearch change back into this
                // object; that handler ignores NotSearch.
                this.ReceiverChannelStatus.Metadata.RXSearch = RXSearch.NotSearch;
            }
        }

        private void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool isValueUpdated = false;

            lock (this)
            {
                switch (e.PropertyName)
                {
                    case "RXSearch":
                        // Because of the _value check, a repeated Search report while already
                        // Search neither restarts nor extends the countdown; only the first Search
                        // after NotSearch starts it.
                        if (this.ReceiverStatus.Alive &&
                            this.ReceiverChannelStatus.Metadata.RXSearch == RXSearch.Search &&
                            this._value != RXSearch.Search)
                        {
                            this.StartTimer();
                            isValueUpdated = this.SetValue(RXSearch.Search);
                        }
                        break;
                }
            }

            if (isValueUpdated)
            {
                this.RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// Runs on a timer thread; it stops this timer, so each start yields exactly one NotSearch.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool isValueUpdated = false;

            lock (this)
            {
                this.StopTimer();
                // Expiry changes only this object's value; the metadata RXSearch is left as it
                // was, so only a later metadata change can start a new countdown.
                isValueUpdated = this.SetValue(RXSearch.NotSearch);
            }

            if (isValueUpdated)
            {
                this.RaisePropertyChanged("Value");
            }
        }

        #endregion
    }
    #endregion
}
