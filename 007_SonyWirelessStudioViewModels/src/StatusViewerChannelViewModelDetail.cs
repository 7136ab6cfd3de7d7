/*
 * Drives one channel's detailed row in the status viewer. It adds display-visibility flags and an
 * editable frequency box to the shared channel status logic in the base class. Change handlers for
 * configuration, status and channel-plan sources re-raise the notifications that views bind to.
 * ApplyDisplaySettings copies a settings object into the flags. A frequency edit goes through the
 * text-box commands and then the FrequencyView setter, which sends a band change and then a
 * group/channel change to the receiver, with one retry when the device reports a mismatch. Edit
 * state is mirrored into the IStatusViewerManager resolved from Context.Instance.ModelLocator, and
 * a set of FrequencyView takes effect only after the Enter command has raised FreqUpdateFlag.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ViewModels.Messaging;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Each property setter here raises its change notification only when the value really changes,
    /// so assigning the current value again is silent.
    /// </summary>
    public class StatusViewerChannelViewModelDetail : StatusViewerChannelViewModelCore
    {
        #region Constructor, etc.
        /// <summary>
        /// Both arguments go straight to the base class; this constructor adds only the command
        /// setup.
        /// </summary>
        public StatusViewerChannelViewModelDetail(IChannelPlanSourceProvider channelPlanSourceProvider, IConfiguration configuration)
            :base(channelPlanSourceProvider, configuration)
        {
            // Each private command getter builds a new RelayCommand on every read. The constructor
            // reads each getter once and stores that instance in the public property, so bindings
            // always see one stable command object per action.
            TBLostFocusCommand = tBLostFocusCommand;
            TBEnterCommand = tBEnterCommand;
            TBEscCommand = tBEscCommand;
            TBTabCommand = tBTabCommand;
        }

        /// <summary>
        /// Falls back to an empty string when there is no status source or it has no name, so the
        /// view never binds to null.
        /// </summary>
        public override string TransmitterName
        {
            get { return StatusSource?.TransmitterName ?? String.Empty; }
        }

        private bool isChannelViewSelected;
        /// <summary>
        /// Changing the selection also pushes the new value into the bound channel through its
        /// no-notify update. The channel's own state follows this view model without raising a
        /// change event of its own. With no channel attached, only the local flag changes.
        /// </summary>
        public bool IsChannelViewSelected
        {
            get { return isChannelViewSelected; }
            set
            {
                if (isChannelViewSelected != value)
                {
                    isChannelViewSelected = value;
                    RaisePropertyChanged("IsChannelViewSelected");
                    if (Channel != null)
                    {
                        Channel.UpdateIsSelectedWithoutNotify(value);
                    }
                }
            }
        }

        /// <summary>
        /// The base handler runs first, so any state it updates is current before the extra
        /// notifications go out.
        /// </summary>
        protected override void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Configuration_PropertyChanged(sender, e);
            // The stored flags are left as they are. This only makes bound views read the
            // word-sync and auto-frequency-change visibility again after the running mode
            // switches.
            if (e.PropertyName == "RunningMode")
            {
                RaisePropertyChanged("WordSyncStatusVisible");
                RaisePropertyChanged("AutoFreqChangeStatusVisible");
            }
        }

        /// <summary>
        /// Calls the base handler first, then forwards only the two properties this detail view
        /// shows itself.
        /// </summary>
        protected override void StatusSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.StatusSource_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "TransmitterName":
                    RaisePropertyChanged("TransmitterName");
                    break;
                case "IsBandUnmatch":
                    // Copying through the property means a notification fires only when the
                    // unmatch state actually flips.
                    IsTBBandUnmatch = StatusSource.IsBandUnmatch;
                    break;
            }
        }

        /// <summary>
        /// On a frequency change, FrequencyView is announced before UpdateReceiverChannel runs, so
        /// the displayed text refreshes even if the receiver update does further work.
        /// </summary>
        protected override void ChannelPlanSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ChannelPlanSource_PropertyChanged(sender, e);
            if (e.PropertyName == "Frequency")
            {
                RaisePropertyChanged("FrequencyView");
                UpdateReceiverChannel();
            }
        }

        /// <summary>
        /// A new channel-plan source can carry a different frequency, so FrequencyView is
        /// re-announced after the base has swapped sources.
        /// </summary>
        protected override void OnChannelPlanSourceChanged()
        {
            base.OnChannelPlanSourceChanged();
            RaisePropertyChanged("FrequencyView");
        }

        /// <summary>
        /// Copies each status-viewer visibility setting into the matching flag. Re-applying
        /// unchanged settings raises no notifications, because every setter compares first.
        /// LabelColWidth is not touched here.
        /// </summary>
        public void ApplyDisplaySettings(IDisplaySettings displaySetting)
        {
            // A null settings object leaves all current flags as they are.
            if (displaySetting == null)
            {
                return;
            }

            NumberVisible = displaySetting.StatusViewerNumber;
            LabelVisible = displaySetting.StatusViewerLabel;
            SearchTXVisible = displaySetting.StatusViewerSearchTX;
            GPCHVisible = displaySetting.StatusViewerGPCH;
            FrequencyVisible = displaySetting.StatusViewerFrequency;
            RfAlertVisible = displaySetting.StatusViewerRFalert;
            RfMeterVisible = displaySetting.StatusViewerRFmeter;
            QlAlertVisible = displaySetting.StatusViewerQLalert;
            QlMeterVisible = displaySetting.StatusViewerQLmeter;
            TxNameVisible = displaySetting.StatusViewerTxName;
            IndividualVisible = displaySetting.StatusViewerIndividual;
            AfMeterVisible = displaySetting.StatusViewerAFmeter;
            AfPeakAlertVisible = displaySetting.StatusViewerAFPeakAlert;
            BatteryStatusVisible = displaySetting.StatusViewerBatteryStatus;
            RfPowerStatusVisible = displaySetting.StatusViewerRFPowerStatus;
            RfRemoteStatusVisible = displaySetting.StatusViewerRFRemoteStatus;
            WordSyncStatusVisible = displaySetting.StatusViewerWordSyncStatus;
            OutputChannelVisible = displaySetting.StatusViewerOutputChannel;
            AutoFreqChangeStatusVisible = displaySetting.StatusViewerAutoFreqChangeStatus;
            // This is the one entry that is not a visibility setting; it maps the
            // individual-muting option onto OtherIndividualMutingEnabled.
            OtherIndividualMutingEnabled = displaySetting.OtherIndividualMutingEnabled;
            DanteMonitorVisible = displaySetting.StatusViewerDanteAudioMonitoring;
        }

        private bool numberVisible;
        public bool NumberVisible
        {
            get { return numberVisible; }
            set
            {
                if (numberVisible != value)
                {
                    numberVisible = value;
                    RaisePropertyChanged("NumberVisible");
                }
            }
        }

        private bool labelVisible;
        public bool LabelVisible
        {
            get { return labelVisible; }
            set
            {
                if (labelVisible != value)
                {
                    labelVisible = value;
                    RaisePropertyChanged("LabelVisible");
                }
            }
        }

        /// <summary>
        /// Layout width for the label column; it is set from outside this class, not by
        /// ApplyDisplaySettings.
        /// </summary>
        private double labelColWidth;
        public double LabelColWidth
        {
            get { return labelColWidth; }
            set
            {
                if (labelColWidth != value)
                {
                    labelColWidth = value;
                    RaisePropertyChanged("LabelColWidth");
                }
            }
        }

        private bool gpCHVisible;
        public bool GPCHVisible
        {
            get { return gpCHVisible; }
            set
            {
                if (gpCHVisible != value)
                {
                    gpCHVisible = value;
                    RaisePropertyChanged("GPCHVisible");
                }
            }
        }

        private bool searchTXVisible;
        public bool SearchTXVisible
        {
            get { return searchTXVisible; }
            set
            {
                if (searchTXVisible != value)
                {
                    searchTXVisible = value;
                    RaisePropertyChanged("SearchTXVisible");
                }
            }
        }

        private bool frequencyVisible;
        public bool FrequencyVisible
        {
            get { return frequencyVisible; }
            set
            {
                if (frequencyVisible != value)
                {
                    frequencyVisible = value;
                    RaisePropertyChanged("FrequencyVisible");
                }
            }
        }

        private bool rfAlertVisible;
        public bool RfAlertVisible
        {
            get { return rfAlertVisible; }
            set
            {
                if (rfAlertVisible != value)
                {
                    rfAlertVisible = value;
                    RaisePropertyChanged("RfAlertVisible");
                }
            }
        }

        private bool rfMeterVisible;
        public bool RfMeterVisible
        {
            get { return rfMeterVisible; }
            set
            {
                if (rfMeterVisible != value)
                {
                    rfMeterVisible = value;
                    RaisePropertyChanged("RfMeterVisible");
                }
            }
        }

        private bool qlAlertVisible;
        public bool QlAlertVisible
        {
            get { return qlAlertVisible; }
            set
            {
                if (qlAlertVisible != value)
                {
                    qlAlertVisible = value;
                    RaisePropertyChanged("QlAlertVisible");
                }
            }
        }

        private bool qlMeterVisible;
        public bool QlMeterVisible
        {
            get { return qlMeterVisible; }
            set
            {
                if (qlMeterVisible != value)
                {
                    qlMeterVisible = value;
                    RaisePropertyChanged("QlMeterVisible");
                }
            }
        }

        private bool txNameVisible;
        public bool TxNameVisible
        {
            get { return txNameVisible; }
            set
            {
                if (txNameVisible != value)
                {
                    txNameVisible = value;
                    RaisePropertyChanged("TxNameVisible");
                }
            }
        }

        private bool outputChannelVisible;
        public bool OutputChannelVisible
        {
            get { return outputChannelVisible; }
            set
            {
                if (outputChannelVisible != value)
                {
                    outputChannelVisible = value;
                    RaisePropertyChanged("OutputChannelVisible");
                }
            }
        }

        private bool individualVisible;
        public bool IndividualVisible
        {
            get { return individualVisible; }
            set
            {
                if (individualVisible != value)
                {
                    individualVisible = value;
                    RaisePropertyChanged("IndividualVisible");
                }
            }
        }

        private bool afMeterVisible;
        public bool AfMeterVisible
        {
            get { return afMeterVisible; }
            set
            {
                if (afMeterVisible != value)
                {
                    afMeterVisible = value;
                    RaisePropertyChanged("AfMeterVisible");
                }
            }
        }

        private bool afPeakAlertVisible;
        public bool AfPeakAlertVisible
        {
            get { return afPeakAlertVisible; }
            set
            {
                if (afPeakAlertVisible != value)
                {
                    afPeakAlertVisible = value;
                    RaisePropertyChanged("AfPeakAlertVisible");
                }
            }
        }

        private bool batteryStatusVisible;
        public bool BatteryStatusVisible
        {
            get { return batteryStatusVisible; }
            set
            {
                if (batteryStatusVisible != value)
                {
                    batteryStatusVisible = value;
                    RaisePropertyChanged("BatteryStatusVisible");
                }
            }
        }

        private bool rfPowerStatusVisible;
        public bool RfPowerStatusVisible
        {
            get { return rfPowerStatusVisible; }
            set
            {
                if (rfPowerStatusVisible != value)
                {
                    rfPowerStatusVisible = value;
                    RaisePropertyChanged("RfPowerStatusVisible");
                }
            }
        }

        private bool rfRemoteStatusVisible;
        public bool RfRemoteStatusVisible
        {
            get { return rfRemoteStatusVisible; }
            set
            {
                if (rfRemoteStatusVisible != value)
                {
                    rfRemoteStatusVisible = value;
                    RaisePropertyChanged("RfRemoteStatusVisible");
                }
            }
        }

        private bool wordSyncStatusVisible;
        public bool WordSyncStatusVisible
        {
            get { return wordSyncStatusVisible; }
            set
            {
                if (wordSyncStatusVisible != value)
                {
                    wordSyncStatusVisible = value;
                    RaisePropertyChanged("WordSyncStatusVisible");
                }
            }
        }

        private bool autoFreqChangeStatusVisible;
        public bool AutoFreqChangeStatusVisible
        {
            get { return autoFreqChangeStatusVisible; }
            set
            {
                if (autoFreqChangeStatusVisible != value)
                {
                    autoFreqChangeStatusVisible = value;
                    RaisePropertyChanged("AutoFreqChangeStatusVisible");
                }
            }
        }

        private bool danteMonitorVisible;
        public bool DanteMonitorVisible
        {
            get { return danteMonitorVisible; }
            set
            {
                if (danteMonitorVisible != value)
                {
                    danteMonitorVisible = value;
                    RaisePropertyChanged("DanteMonitorVisible");
                }
            }
        }

        #endregion
        
        #region freqList
        /// <summary>
        /// Starts as true, so the frequency box is read-only until editing is switched on; the
        /// lost-focus command sets it back to true.
        /// </summary>
        private bool isFreqRO = true;
        public bool IsFreqRO
        {
            get { return isFreqRO; }
            set
            {
                if (isFreqRO != value)
                {
                    isFreqRO = value;
                    RaisePropertyChanged("IsFreqRO");
                }
            }
        }

        /// <summary>
        /// Tracks whether the frequency text box currently has focus. The Enter and lost-focus
        /// commands act only while this is true.
        /// </summary>
        private bool isTBFocus;
        public bool IsTBFocus
        {
            get { return isTBFocus; }
            set
            {
                if (isTBFocus != value)
                {
                    isTBFocus = value;
                    RaisePropertyChanged("IsTBFocus");
                }
            }
        }

        private bool tBFocusable;
        public bool TBFocusable
        {
            get { return tBFocusable; }
            set
            {
                if (tBFocusable != value)
                {
                    tBFocusable = value;
                    RaisePropertyChanged("TBFocusable");
                }
            }
        }

        /// <summary>
        /// Fires when the frequency box loses focus while it is focused and no frequency list is
        /// open. The box is then reset to unfocused, read-only and not focusable. While the list is
        /// open, losing focus keeps the edit state so the list can take over.
        /// </summary>
        public ICommand TBLostFocusCommand { get; private set; }
        private ICommand tBLostFocusCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (IsTBFocus == true)
                    {
                        if (!isFreqListEntered)
                        {
                            IsTBFocus = false;
                            IsFreqRO = true;
                            TBFocusable = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Gates the FrequencyView setter: while false, a set only records the scrolling text and
        /// sends nothing to the receiver. The Enter command is what raises it.
        /// </summary>
        private bool freqUpdateFlag = false;
        public bool FreqUpdateFlag
        {
            get
            {
                return freqUpdateFlag;
            }
            set
            {
                freqUpdateFlag = value;
            }
        }

        /// <summary>
        /// Enter counts only when the box has focus. It arms FreqUpdateFlag for the next
        /// FrequencyView set and tells the shared manager that the edit was confirmed with Enter.
        /// </summary>
        public ICommand TBEnterCommand { get; private set; }
        private ICommand tBEnterCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (IsTBFocus == true)
                    {
                        IStatusViewerManager statusViewerManagerObj = Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>();
                        FreqUpdateFlag = true;
                        statusViewerManagerObj.FreqEditEnterFlag = true;
                    }
                });
            }
        }
        /// <summary>
        /// Escape ends editing in the shared manager no matter what the focus state is; no local
        /// flag changes here.
        /// </summary>
        public ICommand TBEscCommand { get; private set; }
        private ICommand tBEscCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    IStatusViewerManager statusViewerManagerObj = Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>();
                    statusViewerManagerObj.FreqEditing = false;
                });
            }
        }
        public ICommand TBTabCommand { get; private set; }
        private ICommand tBTabCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                });
            }
        }
        /// <summary>
        /// Holds the text shown while the frequency list is open, so values scrolled through the
        /// list do not overwrite the real Frequency.
        /// </summary>
        private string scrollingInputFreq = "";
        public string FrequencyView
        {
            get
            {
                // While the list is open the view shows the scrolled or typed text; otherwise it
                // shows the base Frequency.
                if (isFreqListEntered)
                {
                    return scrollingInputFreq;
                }
                else
                {
                    return Frequency;
                }
            }
            set
            {
                // Only a set made after Enter has armed FreqUpdateFlag reaches the receiver; any
                // other set falls through to the scrolling-text branch below.
                if (FreqUpdateFlag)
                {
                    // Setting the current frequency again returns at once. This also skips the
                    // update of scrollingInputFreq further down.
                    if (Frequency == value)
                    {
                        return;
                    }

                    // The entered text must match one available entry exactly as a string; the
                    // match supplies the band code, group index and channel index to send.
                    var availableInfo = ReceiverChannel.AllAvailableFreq.Find(x => x.Frequency.Equals(value));
                    if (availableInfo != null)
                    {
                        // Commands go to the device only when its receiver is alive. In either
                        // case the local status fields below are still written.
                        if (ReceiverChannel.Receiver.Alive)
                        {
                            // TV38 Freq編集時の処理を挿入
                            var bandSource = DataSources.Ex.BandSource.Create(ReceiverChannel);
                            // For the TV38 band, the entry found by text match may be replaced by
                            // the one from GetRetryBandGpChTV38. The "MHz" suffix is trimmed
                            // first, so the lookup gets the bare number.
                            if (bandSource.Value.StringValue == "TV38")
                            {
                                string setFrequecy = value;
                                if (value.Contains("MHz"))
                                {
                                    // Drops the last three characters whenever the text contains
                                    // "MHz". For example, "500.000MHz" becomes "500.000".
                                    setFrequecy = value.Substring(0, value.Length - 3);
                                }

                                var retryFreqInfo = ReceiverChannel.GetRetryBandGpChTV38(setFrequecy);
                                if (retryFreqInfo != null)
                                {
                                    availableInfo = retryFreqInfo;
                                }
                            }
                            // TV38 Freq編集時の処理を挿入

                            var receiveBandProp = ReceiverChannel.GetProperty(RXPropertyIDs.ReceiverBand) as IReceiverBandProperty;
                            // The band is changed only if the band property accepts the code.
                            // Waiting on the task makes the group/channel change below run after
                            // the band switch has finished.
                            if (receiveBandProp.CheckValue(availableInfo.BandCode))
                            {
                                var task = receiveBandProp.ChangeData(availableInfo.BandCode);
                                if (task != null)
                                {
                                    task.WaitUntilDone();
                                }
                            }
                            var change = ReceiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
                            // Sends band, group and channel together, then waits, so the task's
                            // Result is final before the retry check reads it.
                            var channelChange = change.ChangeData(availableInfo.BandCode, availableInfo.GroupIndex, availableInfo.ChannelIndex, false);
                            if (channelChange != null)
                            {
                                channelChange.WaitUntilDone();
                            }

                            // A retry happens only when the group/channel change came back
                            // Error with a band, group or channel mismatch error from
                            // GpChError. Other failures and successes fall through without a
                            // retry.
                            if (channelChange != null &&
                                channelChange.Result.ResultCode == TaskResultCode.Error &&
                                IsUnmatchedErrorOccurred(channelChange.Result))
                            {
                                // Same suffix trimming as above, giving GetRetryBandGpChTV38 the
                                // bare number to look up.
                                string setFrequecy = value;
                                if (value.Contains("MHz"))
                                {
                                    setFrequecy = value.Substring(0, value.Length - 3);
                                }

                                var retryFreqInfo = ReceiverChannel.GetRetryBandGpChTV38(setFrequecy);
                                if (retryFreqInfo != null)
                                {
                                    availableInfo = retryFreqInfo;
                                    // The retry is sent only if the receiver's current band, group
                                    // or channel differs from the retry target. It follows the
                                    // same band-then-channel order as the first attempt, each step
                                    // waited on.
                                    if (ReceiverChannel.Status.RxStatus.BandCode != retryFreqInfo.BandCode || ReceiverChannel.Status.RxStatus.GP != retryFreqInfo.GroupIndex || ReceiverChannel.Status.RxStatus.CH != retryFreqInfo.ChannelIndex)
                                    {
                                        if (receiveBandProp.CheckValue(retryFreqInfo.BandCode))
                                        {
                                            var retryBandTask = receiveBandProp.ChangeData(retryFreqInfo.BandCode);
                                            if (retryBandTask != null)
                                            {
                                                retryBandTask.WaitUntilDone();
                                            }
                                        }
                                        var retryChannelChange = change.ChangeData(retryFreqInfo.BandCode, retryFreqInfo.GroupIndex, retryFreqInfo.ChannelIndex, false);
                                        if (retryChannelChange != null)
                                        {
                                            retryChannelChange.WaitUntilDone();
                                        }
                                    }
                                }
                            }

                        }

                        // The local status mirrors the chosen band, group and channel. These
                        // fields are written even when the receiver is not alive and nothing was
                        // sent.
                        ReceiverChannel.Status.RxStatus.BandCode = availableInfo.BandCode;
                        ReceiverChannel.Status.RxStatus.GP = availableInfo.GroupIndex;
                        ReceiverChannel.Status.RxStatus.CH = availableInfo.ChannelIndex;
                    }
                    else
                    {
                        // An unknown frequency marks the set as failed and shows a message box;
                        // the receiver and the local status are left as they were.
                        isFreqSetSucceed = false;
                        MessageUtility.Send(new OpenMessageBoxMessage("This frequency cannot be entered.", "Frequency Setting",
                                                              System.Windows.MessageBoxButton.OK,
                                                              System.Windows.MessageBoxImage.Hand,
                                                              System.Windows.MessageBoxResult.OK));
                    }
                }

                // This runs whether or not FreqUpdateFlag was set, so while the list is open every
                // value that passes the early return becomes the displayed text.
                if (isFreqListEntered)
                {
                    scrollingInputFreq = value;
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any error in the GpChError domain is a band, channel or group
        /// mismatch. Errors from other domains, and other GpChError codes, are skipped. An empty
        /// error list gives false.
        /// </summary>
        private bool IsUnmatchedErrorOccurred(ITaskResult taskResult)
        {
            bool errorOccurred = false;
            foreach (var error in taskResult.Errors)
            {
                if (error.Domain == GpChError.Domain)
                {
                    switch ((GpChError.Code)error.Code)
                    {
                        case GpChError.Code.BandUnmatch:
                        case GpChError.Code.ChannelUnmatch:
                        case GpChError.Code.GroupUnmatch:
                            errorOccurred = true;
                            break;
                    }

                    // Stops scanning at the first mismatch, since one is enough for the result.
                    if (errorOccurred)
                    {
                        break;
                    }
                }
            }

            return errorOccurred;
        }

        /// <summary>
        /// Mirrors the status source's IsBandUnmatch for the frequency box; it is filled from
        /// StatusSource_PropertyChanged.
        /// </summary>
        private bool isTBBandUnmatch;
        public bool IsTBBandUnmatch
        {
            get { return isTBBandUnmatch; }
            set
            {
                if (isTBBandUnmatch != value)
                {
                    isTBBandUnmatch = value;
                    RaisePropertyChanged("IsTBBandUnmatch");
                }
            }
        }

        /// <summary>
        /// Starts false and is set to false again when an entered frequency is not in the available
        /// list; outside code reads and writes it through this property.
        /// </summary>
        private bool isFreqSetSucceed = false;
        public bool IsFreqSetSucceed
        {
            get
            {
                return isFreqSetSucceed;
            }
            set
            {
                isFreqSetSucceed = value;
            }
        }

        /// <summary>
        /// A local flag that chooses what FrequencyView shows. On each change it is copied into the
        /// shared manager, so other views can see that a list is open.
        /// </summary>
        private bool isFreqListEntered = false;
        public bool IsFreqListEntered
        {
            get
            {
                return isFreqListEntered;
            }

            set
            {
                if (isFreqListEntered != value)
                {
                    isFreqListEntered = value;
                    Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>().IsFreqListEntered = value;
                }
            }
        }

        /// <summary>
        /// Returns true only when the shared manager says the list is open and either its up or
        /// down edit flag is set. It reads the manager's flags, not the local isFreqListEntered.
        /// </summary>
        public bool freqListCloseChack()
        {
            IStatusViewerManager sVwMngr = Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>();
            if (sVwMngr.IsFreqListEntered)
            {
                if (sVwMngr.FreqEditDownFlag || sVwMngr.FreqEditUpFlag)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
