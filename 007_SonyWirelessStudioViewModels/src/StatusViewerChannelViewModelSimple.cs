/*
 * View model for one tile of the simple status viewer, layered on
 * StatusViewerChannelViewModelCore. It holds display flags copied from IDisplaySettings, and a
 * scale taken either from the page (AllSame) or from its channel (Individual). On each scale
 * change, the transmitter name and label are trimmed to a width measured with WPF text formatting.
 * It turns the status source's DiversitySel into four branch flags. As an IBlinkingTriggerClient
 * it alternates the shown name with "SLEEP" while ShouldBlinkSleep is set. Handlers for page,
 * channel, configuration and power-save events mostly marshal their work to the UI thread through
 * DispatcherHelper.
 */
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;


namespace Sony.WirelessStudio.ViewModels
{
    public class StatusViewerChannelViewModelSimple : StatusViewerChannelViewModelCore, IBlinkingTriggerClient
    {
        #region Private Fields

        /// <summary>
        /// The page whose ScaleMode and Scale drive this tile's scale; it is observed weakly only
        /// while assigned.
        /// </summary>
        private IStatusViewerPage _page;
        /// <summary>
        /// Starts at Scale3, which differs from the Scale0 the constructor assigns, so that first
        /// assignment runs the setter's change branch.
        /// </summary>
        SimpleStatusControlScale scale = SimpleStatusControlScale.Scale3;

        bool isBlankControl;
        bool shouldCollapseNoDataControl;
        /// <summary>
        /// These two start true, but the constructor overwrites every visibility flag from the
        /// display settings.
        /// </summary>
        bool numberVisible = true;
        bool searchTXVisible = true;
        bool isControlSelected;
        bool labelVisible;
        bool txNameVisible;
        bool outputChannelVisible;
        bool qlIndicatorVisible;
        bool qlMeterVisible;
        bool rfLevelMeterVisible;
        bool rfIndicatorVisible;
        bool afLevelMeterVisible;
        bool batteryStatusVisible;
        bool autoFreqChangeStatusDisplaySettingVisible;
        bool simpleDanteMonitorVisible;
        bool isActiveABranch;
        bool isActiveBBranch;
        bool isActiveCBranch;
        bool isActiveDBranch;
        string txNameString;

        #endregion

        #region Constructor

        public StatusViewerChannelViewModelSimple(IChannelPlanSourceProvider channelPlanSourceProvider, IConfiguration configuration, IDisplaySettings displaySettings)
            : base(channelPlanSourceProvider, configuration)
        {
            if (displaySettings == null)
            {
                throw new ArgumentNullException(nameof(displaySettings));
            }

            // Starts at Scale0 so the first name trim below has a known width. Scale changes
            // later come from the page or the channel.
            IsBlankControl = true;
            Scale = SimpleStatusControlScale.Scale0;

            // Registers the tile so the shared trigger calls StateChanged on each tick and
            // Finished at the end of a run; this drives both the SLEEP text and the search blink.
            BlinkingTrigger.AddClient(this);

            NumberVisible = displaySettings.SimpleStatusNumber;
            SearchTXVisible = displaySettings.SimpleStatusSearchTX;
            LabelVisible = displaySettings.SimpleStatusLabel;
            TxNameVisible = displaySettings.SimpleStatusTxName;
            QLIndicatorVisible = displaySettings.SimpleStatusQLalert;
            QLMeterVisible = displaySettings.SimpleStatusQLmeter;
            RFLevelMeterVisible = displaySettings.SimpleStatusRFmeter;
            RFIndicatorVisible = displaySettings.SimpleStatusRFalert;
            AFLevelMeterVisible = displaySettings.SimpleStatusAFMeterArea;
            BatteryStatusVisible = displaySettings.SimpleStatusBattertStatus;
            OutputChannelVisible = displaySettings.SimpleStatusOutputChannel;
            AutoFreqChangeStatusDisplaySettingVisible = displaySettings.SimpleStatusAutoFreqChangeStatus;
            // This flag lives on the base class and is copied here like the visibility settings.
            OtherIndividualMutingEnabled = displaySettings.OtherIndividualMutingEnabled;
            SimpleDanteMonitorVisible = displaySettings.SimpleStatusDanteAudioMonitoring;

            // Trimmed at Scale0, at most 64 units at font size 12. The Scale setter trims again
            // when the scale changes.
            var newRxName = GetJustWidthTrimmedText(TransmitterName);
            // InnerTxName keeps the trimmed name that blinking restores, while TxNameString is the
            // text actually shown; both start equal.
            InnerTxName = newRxName;
            TxNameString = InnerTxName;

            // Raises DiversitySetting so the view first reads it from the current
            // Is2DiverRFMeterVisible.
            UpdateRFLevelMeter();

            // Weak observation lets the configuration fire RunningMode changes without keeping the
            // tile alive; Cleanup removes it.
            PropertyChangedEventHelper.ObserveWeakly(Configuration, Configuration_PropertyChanged);
        }

        public override void Cleanup()
        {
            // Going through the setter unsubscribes from the old page; UpdateScale then sees no
            // page and keeps the current scale.
            this.Page = null;

            base.Cleanup();

            PropertyChangedEventHelper.UnobserveWeakly(Configuration, Configuration_PropertyChanged);
        }

        #endregion

        #region Public Properties

        public IStatusViewerPage Page
        {
            get { return _page; }
            set
            {
                // The old page is unsubscribed before the new one is subscribed, so at most one
                // page handler stays attached.
                if (_page != value)
                {
                    if (_page != null)
                        PropertyChangedEventHelper.UnobserveWeakly(_page, Page_PropertyChanged);

                    _page = value;

                    if (_page != null)
                        PropertyChangedEventHelper.ObserveWeakly(_page, Page_PropertyChanged);

                    // Takes the new page's scale immediately instead of waiting for the page's
                    // next ScaleMode or Scale event.
                    UpdateScale();
                }
            }
        }

        /// <summary>
        /// Written by UpdateShouldBlinkSleepStatus and InitShouldBlinkSleepStatus, and read on
        /// every blink tick in StateChanged.
        /// </summary>
        private bool ShouldBlinkSleep { get; set; }

        #endregion

        #region IStatusViewerChannelViewModel Implementation

        public SimpleStatusViewerScaleMode ScaleMode
        {
            // With no page, this returns -1 cast to the enum rather than null.
            get { return this.Page?.ScaleMode ?? (SimpleStatusViewerScaleMode)(-1); }
        }

        public bool IsBlankControl
        {
            get
            {
                return this.isBlankControl;
            }

            set
            {
                if (this.isBlankControl != value)
                {
                    this.isBlankControl = value;
                    base.RaisePropertyChanged("IsBlankControl");
                }
            }
        }

        public bool ShouldCollapseNoDataControl
        {
            get
            {
                return this.shouldCollapseNoDataControl;
            }

            set
            {
                if (this.shouldCollapseNoDataControl != value)
                {
                    this.shouldCollapseNoDataControl = value;
                    base.RaisePropertyChanged("ShouldCollapseNoDataControl");
                }
            }
        }

        public SimpleStatusControlScale Scale
        {
            get
            {
                return this.scale;
            }

            set
            {
                // Example: going from Scale1 to Scale2 widens the name limit from 88 units at font
                // 16 to 186 units at font 24, so a previously cut name can show in full.
                if (this.scale != value)
                {
                    this.scale = value;

                    // Update Label size
                    RaisePropertyChanged("Scale");

                    // The name is trimmed to the new scale's width. A scale with no width entry
                    // keeps the whole name.
                    var newRxName = GetJustWidthTrimmedText(TransmitterName);
                    InnerTxName = newRxName;
                    TxNameString = InnerTxName;

                    RaisePropertyChanged("LabelString");

                    // Update RF-indicator size
                    UpdateRFLevelMeter();
                }
            }
        }

        /// <summary>
        /// Computed on every read, so UpdateRFLevelMeter only has to raise the notification: a
        /// two-diver meter maps to 2Ch2Diver and anything else to 1Ch4Diver.
        /// </summary>
        public DiversitySetting DiversitySetting
        {
            get
            {
                if (this.Is2DiverRFMeterVisible)
                {
                    return DiversitySetting._2Ch2Diver;
                }

                // case - False
                return DiversitySetting._1Ch4Diver;
            }
        }

        public override bool Is2DiverRFMeterVisible
        {
            get
            {
                return base.Is2DiverRFMeterVisible;
            }

            // Overridden so that every write to the base flag also re-raises DiversitySetting.
            set
            {
                base.Is2DiverRFMeterVisible = value;
                UpdateRFLevelMeter();
            }
        }

        public string LabelString
        {
            get
            {
                // Recomputed on each read from the receiver channel's label and trimmed to the
                // current scale; this is why Scale changes raise LabelString. A missing channel or
                // label gives an empty string.
                return this.ReceiverChannel?.LabelName == null
                            ? string.Empty
                            : this.GetJustWidthTrimmedText(this.ReceiverChannel?.LabelName);
            }
        }

        /// <summary>
        /// Hides the base member with new, so code reading IsControlSelected through a base-typed
        /// reference sees the base value, not this field.
        /// </summary>
        public new bool IsControlSelected
        {
            get
            {
                return this.isControlSelected;
            }

            set
            {
                if (this.isControlSelected != value)
                {
                    this.isControlSelected = value;
                    base.RaisePropertyChanged("IsControlSelected");

                    if (this.Channel != null)
                    {
                        // The selection is pushed into the channel through
                        // UpdateIsSelectedWithoutNotify.
                        this.Channel.UpdateIsSelectedWithoutNotify(value);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike BatteryStatusVisible and the branch flags, this setter and the next several raise
        /// PropertyChanged even when the value is unchanged.
        /// </summary>
        public bool NumberVisible
        {
            get
            {
                return this.numberVisible;
            }

            set
            {
                this.numberVisible = value;
                base.RaisePropertyChanged("NumberVisible");
            }
        }

        public bool SearchTXVisible
        {
            get
            {
                return this.searchTXVisible;
            }

            set
            {
                this.searchTXVisible = value;
                base.RaisePropertyChanged("SearchTXVisible");
            }
        }

        public bool LabelVisible
        {
            get
            {
                return this.labelVisible;
            }

            set
            {
                this.labelVisible = value;
                base.RaisePropertyChanged("LabelVisible");
            }
        }

        public bool TxNameVisible
        {
            get
            {
                return this.txNameVisible;
            }

            set
            {
                this.txNameVisible = value;
                base.RaisePropertyChanged("TxNameVisible");
            }
        }

        public bool OutputChannelVisible
        {
            get
            {
                return this.outputChannelVisible;
            }

            set
            {
                this.outputChannelVisible = value;
                base.RaisePropertyChanged("OutputChannelVisible");
            }
        }

        public bool QLIndicatorVisible
        {
            get
            {
                return this.qlIndicatorVisible;
            }

            set
            {
                this.qlIndicatorVisible = value;
                base.RaisePropertyChanged("QLIndicatorVisible");
            }
        }

        public bool QLMeterVisible
        {
            get
            {
                return this.qlMeterVisible;
            }

            set
            {
                this.qlMeterVisible = value;
                base.RaisePropertyChanged("QLMeterVisible");
            }
        }

        public bool RFLevelMeterVisible
        {
            get
            {
                return this.rfLevelMeterVisible;
            }

            set
            {
                this.rfLevelMeterVisible = value;
                base.RaisePropertyChanged("RFLevelMeterVisible");
            }
        }

        public bool RFIndicatorVisible
        {
            get
            {
                return this.rfIndicatorVisible;
            }

            set
            {
                this.rfIndicatorVisible = value;
                base.RaisePropertyChanged("RFIndicatorVisible");
            }
        }

        public bool AFLevelMeterVisible
        {
            get
            {
                return this.afLevelMeterVisible;
            }

            set
            {
                this.afLevelMeterVisible = value;
                base.RaisePropertyChanged("AFLevelMeterVisible");
            }
        }

        public bool BatteryStatusVisible
        {
            get
            {
                return this.batteryStatusVisible;
            }

            set
            {
                if (this.batteryStatusVisible != value)
                {
                    this.batteryStatusVisible = value;
                    base.RaisePropertyChanged("BatteryStatusVisible");
                }
            }
        }

        /// <summary>
        /// True only in online mode with the display setting on; it is re-raised by both the
        /// setting's setter and the RunningMode handler.
        /// </summary>
        public bool AutoFreqChangeStatusVisible
        {
            get
            {
                return this.Configuration.OnlineMode && this.autoFreqChangeStatusDisplaySettingVisible;
            }
        }

        public bool AutoFreqChangeStatusDisplaySettingVisible
        {
            get
            {
                return this.autoFreqChangeStatusDisplaySettingVisible;
            }

            set
            {
                if (this.autoFreqChangeStatusDisplaySettingVisible != value)
                {
                    // Only the combined AutoFreqChangeStatusVisible is announced, because no
                    // notification is raised under this property's own name.
                    this.autoFreqChangeStatusDisplaySettingVisible = value;
                    // Notify AutoFreqChangeStatusVisible.
                    base.RaisePropertyChanged("AutoFreqChangeStatusVisible");
                }
            }
        }

        public bool SimpleDanteMonitorVisible
        {
            get
            {
                return this.simpleDanteMonitorVisible;
            }
            set
            {
                if (this.simpleDanteMonitorVisible != value)
                {
                    this.simpleDanteMonitorVisible = value;
                    // Notify SimpleDanteMonitorVisible.
                    base.RaisePropertyChanged("SimpleDanteMonitorVisible");
                }
            }
        }

        /// <summary>
        /// The four branch flags are set together by OnChangedDiversitySel, so at most one of them
        /// is true at a time.
        /// </summary>
        public bool IsActiveABranch
        {
            get
            {
                return isActiveABranch;
            }

            set
            {
                if (this.isActiveABranch != value)
                {
                    this.isActiveABranch = value;
                    base.RaisePropertyChanged("IsActiveABranch");
                }
            }
        }

        public bool IsActiveBBranch
        {
            get
            {
                return this.isActiveBBranch;
            }
            set
            {
                if (this.isActiveBBranch != value)
                {
                    this.isActiveBBranch = value;
                    base.RaisePropertyChanged("IsActiveBBranch");
                }
            }
        }

        public bool IsActiveCBranch
        {
            get
            {
                return this.isActiveCBranch;
            }
            set
            {

                if (this.isActiveCBranch != value)
                {
                    this.isActiveCBranch = value;
                    base.RaisePropertyChanged("IsActiveCBranch");
                }
            }
        }

        public bool IsActiveDBranch
        {
            get
            {
                return this.isActiveDBranch;
            }
            set
            {
                if (this.isActiveDBranch != value)
                {
                    this.isActiveDBranch = value;
                    base.RaisePropertyChanged("IsActiveDBranch");
                }
            }
        }

        /// <summary>
        /// Holds the trimmed transmitter name. The TransmitterName event updates only this value,
        /// so the visible text picks up a rename on the next blink tick that restores the name.
        /// </summary>
        private string InnerTxName { get; set; }

        public string TxNameString
        {
            get { return this.txNameString; }
            set
            {
                if (this.txNameString != value)
                {
                    this.txNameString = value;
                    base.RaisePropertyChanged("TxNameString");
                }
            }
        }

        #endregion

        #region Event Handlers For Incoming Events

        /// <summary>
        /// Reacts only to the channel's Scale, which matters in Individual mode; the update runs on
        /// the UI thread because it raises bound properties and measures text.
        /// </summary>
        private void StatusViewerChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Scale":
                    // DispatcherHelper.CheckBeginInvokeOnUI runs the action at once on the UI
                    // thread and queues it otherwise.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        this.UpdateScale();
                    });
                    break;
            }
        }

        private void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ScaleMode":
                case "Scale":
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        this.UpdateScale();
                    });
                    break;
            }
        }

        protected override void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ReceiverChannel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "LabelName":
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        this.RaisePropertyChanged("LabelString");
                    });
                    break;
            }
        }

        protected override void StatusSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events from any other source type are ignored; the base handler is not called here.
            if (!(sender is ReceiverChannelStatusSource))
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "DiversitySel":
                    this.OnChangedDiversitySel();
                    break;
                case "MetaSyncAlive":
                    this.UpdateShouldBlinkSleepStatus();
                    break;
                case "TransmitterName":
                    // Runs on the thread that raised the event, without the dispatcher, and trims
                    // at the current scale.
                    var newRxName = this.GetJustWidthTrimmedText(this.TransmitterName);
                    this.InnerTxName = newRxName;
                    break;

                default:
                    break;
            }
        }

        protected override void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "RunningMode":
                    // Notify AutoFreqChangeStatusVisible.
                    base.RaisePropertyChanged("AutoFreqChangeStatusVisible");
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        this.UpdateShouldBlinkSleepStatus();
                    });
                    break;
            }

        }

        protected override void PowerSaveProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Value":
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        this.UpdateShouldBlinkSleepStatus();
                    });
                    break;
            }
        }

        #endregion

        #region Private Methods

        private void OnChangedDiversitySel()
        {
            // A missing status source counts as NoFunction, which clears all four branch flags.
            var diversitySel = StatusSource?.DiversitySel ?? DiversitySel.NoFunction;
            switch (diversitySel)
            {
                case DiversitySel.ABranch:
                    this.IsActiveABranch = true;
                    this.IsActiveBBranch = false;
                    this.IsActiveCBranch = false;
                    this.IsActiveDBranch = false;
                    break;
                case DiversitySel.BBranch:
                    this.IsActiveABranch = false;
                    this.IsActiveBBranch = true;
                    this.IsActiveCBranch = false;
                    this.IsActiveDBranch = false;
                    break;
                case DiversitySel.CBranch:
                    this.IsActiveABranch = false;
                    this.IsActiveBBranch = false;
                    this.IsActiveCBranch = true;
                    this.IsActiveDBranch = false;
                    break;
                case DiversitySel.DBranch:
                    this.IsActiveABranch = false;
                    this.IsActiveBBranch = false;
                    this.IsActiveCBranch = false;
                    this.IsActiveDBranch = true;
                    break;
                default:
                    this.IsActiveABranch = false;
                    this.IsActiveBBranch = false;
                    this.IsActiveCBranch = false;
                    this.IsActiveDBranch = false;
                    break;
            }
        }

        private void UpdateShouldBlinkSleepStatus()
        {
            // Without a power-save property the flag keeps its previous value.
            if (this.PowerSaveProperty == null)
                return;

            // Sleep while online always blinks. This check comes first, so it applies even when
            // MetaSyncAlive is false.
            if (this.Configuration.OnlineMode && this.PowerSaveProperty.Value == PowerSave.Sleep)
            {
                this.ShouldBlinkSleep = true;
                return;
            }

            // Anything but a confirmed true, including a null status source, counts as not alive.
            if (this.StatusSource?.MetaSyncAlive != true)
            {
                this.ShouldBlinkSleep = false;
                return;
            }

            if (!this.Configuration.OnlineMode)
            {
                this.ShouldBlinkSleep = false;
                return;
            }

            // Example: online with MetaSyncAlive true and a power-save value that is neither Sleep
            // nor Active matches no branch, so the flag keeps its previous value.
            if (this.PowerSaveProperty.Value == PowerSave.Active)
            {
                this.ShouldBlinkSleep = false;
                return;
            }
        }

        /// <summary>
        /// On a channel change only the Sleep rule is checked. MetaSyncAlive is not used here.
        /// </summary>
        private void InitShouldBlinkSleepStatus()
        {
            if (this.PowerSaveProperty != null
                && this.Configuration.OnlineMode
                && this.PowerSaveProperty.Value == PowerSave.Sleep)
            {
                this.ShouldBlinkSleep = true;
            }
            else
            {
                this.ShouldBlinkSleep = false;
            }
        }

        /// <summary>
        /// Trims the text so that it fits the width available at the current scale.
        /// </summary>
        /// <param name="text">Target text.</param>
        /// <returns>Trimmed text.</returns>
        private string GetJustWidthTrimmedText(string text)
        {
            // Null or empty text measures 0, so the loop is skipped and the input comes back
            // unchanged.
            var trimmedText = text;

            double fontSize = 0;
            double maxLength = 0;
            // Widths per scale: Scale0 is 64 at font 12, Scale1 is 88 at font 16, Scale2 is 186 at font
            // 24. Any other scale returns the whole text without trimming.
            switch (this.Scale)
            {
                case SimpleStatusControlScale.Scale0:
                    fontSize = 12;
                    maxLength = 64;
                    break;
                case SimpleStatusControlScale.Scale1:
                    fontSize = 16;
                    maxLength = 88;
                    break;
                case SimpleStatusControlScale.Scale2:
                    fontSize = 24;
                    maxLength = 186;
                    break;
                default:
                    return trimmedText;
            }

            // Example at Scale1: a name measuring 100 units at font 16 loses its last character,
            // is measured again, and repeats until it measures 88 or less. This costs one
            // measurement per removed character.
            while (MeasureTextLength(trimmedText, fontSize) > maxLength)
            {
                // Ends at the empty string at worst, because empty text measures 0 and stops the
                // loop.
                trimmedText = trimmedText.Remove(trimmedText.Length - 1, 1);
            }

            return trimmedText;
        }

        /// <summary>
        /// Measures the rendered width of the text.
        /// </summary>
        /// <param name="text">Text string.</param>
        /// <param name="fontSize">Font size.</param>
        /// <returns>Text length.</returns>
        private double MeasureTextLength(string text, double fontSize)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            // Width is measured in device-independent units with Arial, the current culture and
            // left-to-right flow; the brush does not affect the width.
            var trimmedTextBlock = new FormattedText(text,
                                            CultureInfo.CurrentCulture,
                                            System.Windows.FlowDirection.LeftToRight,
                                            new Typeface("Arial"),
                                            fontSize,
                                            Brushes.White);

            return trimmedTextBlock.Width;
        }

        private void UpdateRFLevelMeter()
        {
            // DiversitySetting is computed from Is2DiverRFMeterVisible, so raising its
            // notification is all that is needed.
            RaisePropertyChanged("DiversitySetting");
        }

        private void UpdateScale()
        {
            switch (this.ScaleMode)
            {
                case SimpleStatusViewerScaleMode.AllSame:
                    // AllSame reads Page.Scale. ScaleMode is only AllSame or Individual when
                    // Page is not null. Individual reads Channel.Scale; a tile without a channel
                    // keeps its scale until its channel comes.
                    this.Scale = this.Page.Scale;
                    break;

                case SimpleStatusViewerScaleMode.Individual:
                    this.Scale = this.Channel?.Scale ?? this.Scale;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// A new receiver channel resets the blink state from the Sleep rule alone and refreshes
        /// the label shown for it.
        /// </summary>
        protected override void OnReceiverChannelChanged()
        {
            base.OnReceiverChannelChanged();
            this.InitShouldBlinkSleepStatus();
            this.RaisePropertyChanged("LabelString");
        }

        protected override void UpdateStatusSource()
        {
            base.UpdateStatusSource();

            // After the base class swaps the status source, the branch flags are read again from
            // the new source.
            this.OnChangedDiversitySel();
        }

        protected override void OnChannelChanging()
        {
            base.OnChannelChanging();

            // Pairs with OnChannelChanged so the tile observes the Scale of one channel at a time.
            PropertyChangedEventHelper.UnobserveWeakly(this.Channel, StatusViewerChannel_PropertyChanged);
        }

        protected override void OnChannelChanged()
        {
            base.OnChannelChanged();

            PropertyChangedEventHelper.ObserveWeakly(this.Channel, StatusViewerChannel_PropertyChanged);

            // Takes the new channel's scale at once when the tile is in Individual mode.
            this.UpdateScale();
        }
        #endregion

        #region IBlinkingTriggerClient Implementation

        /// <summary>
        /// Counts ticks since the last Finished. Ticks 0, 4, 8… show SLEEP and ticks 2, 6… restore
        /// the name, so while sleeping the text switches every two ticks.
        /// </summary>
        private int BlinkCount { get; set; }

        void IBlinkingTriggerClient.StateChanged(bool visible)
        {
            if (ShouldBlinkSleep)
            {
                // Odd ticks leave the text as it is, which halves the SLEEP rate compared with the
                // trigger's visible flag.
                if (BlinkCount % 4 == 0)
                {
                    TxNameString = "SLEEP";
                }
                else if (BlinkCount % 4 == 2)
                {
                    TxNameString = InnerTxName;
                }
            }
            else
            {
                TxNameString = InnerTxName;
            }

            // The search blink follows the trigger's visible flag directly, and is forced off when
            // no search is active.
            if (ShouldBlinkBySearchRXAction)
            {
                IsBlinkingBySearchedRX = visible;
            }
            else
            {
                IsBlinkingBySearchedRX = false;
            }

            BlinkCount++;
        }

        void IBlinkingTriggerClient.Finished()
        {
            // Resets the count so the next blink run starts by showing SLEEP.
            BlinkCount = 0;
        }

        #endregion
    }
}
