/*
 * Runs a five-page wizard that pairs one receiver channel with a transmitter. OnNext drives the
 * flow: leaving the channel page fixes TargetReceiverChannel, the preparation page initializes
 * that channel's pairing operation and runs a transmitter scan behind a progress window, and the
 * transmitter page runs the pairing and reports its result. PairingOperation and
 * PairingListScanTask are the shared per-pairing state; they are filled during preparation and
 * released by OnPairingError, Abort, OnContinue or a finished pairing. Given a target channel, the
 * wizard starts in simplified mode on the preparation page with that one item. Otherwise it lists
 * displayable channels of alive receivers and rebuilds the list when the catalog or any receiver's
 * Alive status changes, keeping transmitter names and the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    public class PairingWizardViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// One row of ChannelItems. Only TransmitterName raises PropertyChanged, so ReceiverChannel
        /// and Name are set once by CreateReceiverChannelItem, and later changes to them would not
        /// reach bindings.
        /// </summary>
        public class ReceiverChannelItem : ObservableObject
        {
            //------------------------------------------
            // Mutable property : ReceiverChannel
            //------------------------------------------
            public IReceiverChannel ReceiverChannel { get; set; }

            //------------------------------------------
            // Mutable property : Name
            //------------------------------------------
            public string Name { get; set; }

            //------------------------------------------
            // Mutable property : TransmitterName
            //------------------------------------------
            private string transmitterName;
            public string TransmitterName
            {
                get { return transmitterName; }
                set
                {
                    // The equality guard skips the notification when a restore writes back the
                    // name the row already has.
                    if (transmitterName == value)        return;

                    transmitterName = value;
                    RaisePropertyChanged("TransmitterName");
                }
            }
        }

        /// <summary>
        /// Snapshot of a row taken before ChannelItems is rebuilt. It lets the transmitter name and
        /// the selection move onto the matching new row, which FindReceiverChannelItemIndex finds
        /// by channel reference, IP address text and channel index.
        /// </summary>
        private struct ReceiverChannelItemRestoreInfo
        {
            public IReceiverChannel ReceiverChannel { get; set; }
            public string IPAddress { get; set; }
            public int ChannelIndex { get; set; }
            public string TransmitterName { get; set; }
            public bool Selected { get; set; }
        }

        /// <summary>
        /// Backing field for PairingListScanTask; its setter tears down whatever task this field
        /// held before.
        /// </summary>
        private IPairingListScanTask pairingListScanTask = null;
        /// <summary>
        /// Backing field for PageIndex, which runs from 0 to NumberOfPages - 1 (0 to 4).
        /// </summary>
        private int pageIndex = 0;
        
        private IDeviceRepository DeviceRepository
        {
            get;
        }

        private IReceiverChannelCatalog ReceiverChannelCatalog
        {
            get;
        }
        
        /// <summary>
        /// The channel being paired. It is taken from the selection when leaving the channel page
        /// and used on the preparation page to get the PairingOperation.
        /// </summary>
        private IReceiverChannel TargetReceiverChannel { get; set; }

        /// <summary>
        /// Keeps the constructor argument. Non-null means simplified mode, and then
        /// UpdateReceiverChannelItemsAndRestoreData never rebuilds the list.
        /// </summary>
        private IReceiverChannel OriginalTargetReceiverChannel { get; set; }
        
        private IReceiver[] _receivers = new IReceiver[0];
        /// <summary>
        /// Replacing the array moves the weak Status subscriptions from the old receivers to the
        /// new ones, so only the current receivers trigger rebuilds on Alive changes.
        /// </summary>
        private IReceiver[] Receivers
        {
            get
            {
                return _receivers;
            }

            set
            {
                if (value == null)                          return;
                if (_receivers == value)                    return;
                // An element-by-element match, for example the same two receivers in the same
                // order, counts as no change, so nothing is unsubscribed and subscribed again.
                if (_receivers.SequenceEqual(value))        return;

                // Old receivers are unobserved before the field changes, so a receiver that left
                // the list no longer rebuilds the channel rows.
                foreach (var receiver in _receivers)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(receiver.Status, ReceiverStatus_PropertyChanged);
                }

                _receivers = value;

                foreach (var receiver in _receivers)
                {
                    PropertyChangedEventHelper.ObserveWeakly(receiver.Status, ReceiverStatus_PropertyChanged);
                }
            }
        }
        
        //------------------------------------------
        // Immutable property : IsSimplifiedMode
        //------------------------------------------
        public bool IsSimplifiedMode { get; }

        //------------------------------------------
        // Mutable property : PairingOperation
        //------------------------------------------
        private IPairingOperation PairingOperation { get; set; } = null;

        //------------------------------------------
        // Mutable property : PairingListScanTask
        //------------------------------------------
        public IPairingListScanTask PairingListScanTask
        {
            get { return pairingListScanTask; }
            // The view model owns the scan task. Assigning a new task or null unobserves and
            // cleans up the previous one, and callers assign null to release the current scan.
            set
            {
                if (pairingListScanTask == value)
                {
                    return;
                }

                PropertyChangedEventHelper.Unobserve(pairingListScanTask, PairingListScanTask_PropertyChanged);
                CleanupUtility.Cleanup(pairingListScanTask);

                pairingListScanTask = value;

                PropertyChangedEventHelper.Observe(pairingListScanTask, PairingListScanTask_PropertyChanged);
            }
        }

        //------------------------------------------
        // Immutable property : NumberOfPages
        //------------------------------------------
        private int NumberOfPages
        {
            // Five pages match the page indices 0 to 4 declared further down.
            get { return 5; }
        }

        //------------------------------------------
        // Mutable property : PageIndex
        //------------------------------------------
        public int PageIndex
        {
            get
            {
                return this.pageIndex;
            }
            // A real change raises PageIndex and then OnPageIndexChanged, so the command bindings
            // are refreshed as well.
            set
            {
                if (this.pageIndex != value)
                {
                    this.pageIndex = value;
                    this.RaisePropertyChanged("PageIndex");
                    this.OnPageIndexChanged();
                }
            }
        }

        
        //------------------------------------------
        // Mutable property : NextCommand
        //------------------------------------------
        public System.Windows.Input.ICommand NextCommand
        {
            get
            {
                // Each get builds a new command. Raising "NextCommand" on a page change makes the
                // binding fetch a fresh instance whose can-execute sees the new page.
                return new RelayCommand<Window>(window =>
                {
                    LogOP.Info("@OPERATION Pairing Wizard/Next");
                    OnNext(window);
                },
                window =>
                {
                    // Next is disabled on the last page. With 5 pages, PageIndex 4 gives 5 <= 5
                    // and disables it, while PageIndex 3 gives 5 <= 4, which is false, so Next
                    // stays enabled.
                    if (NumberOfPages <= (PageIndex + 1))    return false;

                    return true;
                });
            }
        }

        //------------------------------------------
        // Mutable property : PreviousCommand
        //------------------------------------------
        public System.Windows.Input.ICommand PreviousCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION Pairing Wizard/Previous");
                    // Previous only steps back; no pairing state is touched.
                    PageIndex--;
                },
                () =>
                {
                    // Going back works only in normal mode from the channel page (1) and the
                    // preparation page (2). Index 0, 3 and 4 are all blocked below.
                    if (PageIndex <= 0)                     return false;
                    if (IsSimplifiedMode)                   return false;
                    if (IsSelectTransmitterPage(PageIndex)) return false;
                    // The finished page has no open operation for the earlier pages to use.
                    if (IsPairingFinishedPage(PageIndex))   return false;

                    return true;
                });
            }
        }

        //------------------------------------------
        // Mutable property : ContinueCommand
        //------------------------------------------
        public System.Windows.Input.ICommand ContinueCommand
        {
            get
            {
                // Continue runs OnContinue, which clears the per-pairing state and returns to the
                // channel page. It is offered only outside simplified mode.
                return new RelayCommand<Window>(window =>
                {
                    LogOP.Info("@OPERATION Pairing Wizard/Continue");
                    OnContinue();
                },
                window =>
                {
                    if (IsSimplifiedMode)                   return false;

                    return true;
                });
            }
        }

        //------------------------------------------
        // Mutable property : FinishCommand
        //------------------------------------------
        public System.Windows.Input.ICommand FinishCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                {
                    LogOP.Info("@OPERATION Pairing Wizard/Finish");
                    // Finish only asks for the window to close and does not finalize any pairing
                    // operation.
                    MessageUtility.Send(new CloseWindowMessage(window));
                },
                window =>
                {
                    return true;
                });
            }
        }

        //------------------------------------------
        // Mutable property : AbortCommand
        //------------------------------------------
        public System.Windows.Input.ICommand AbortCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                {
                    LogOP.Info("@OPERATION Pairing Wizard/Abort");
                    // While an operation is held, Abort finalizes it and moves to the finished
                    // page without closing the window. Before any operation exists, the window is
                    // simply closed.
                    if (PairingStarted)
                    {
                        Abort(window);
                    }
                    else
                    {
                        MessageUtility.Send(new CloseWindowMessage(window));
                    }
                },
                window =>
                {
                    return true;
                });
            }
        }

        //----------------
        // Method : Abort
        //----------------
        public void Abort(Window window)
        {
            // The scan task is released first, so no further scan events update the transmitter
            // list while the pairing is torn down.
            Log.Info("");
            PairingListScanTask = null;

            // Read before FinalizePairing runs, so the message decision uses the state at the
            // moment of abort. A missing operation counts as not initialized.
            bool pairingInitialized = PairingOperation?.PairingInitialized ?? false;

            FinalizePairing();

            if (pairingInitialized)
            {
                // Passing true selects the "canceled" text rather than the failure text.
                OpenErrorMessageBox(true, window);
            }
            // Clears the operation, marks the pairing finished and jumps to the finished page.
            OnPairingError();
        }


        //---------------------------------------------------------
        // Property : PageIsLast の setter を実装していないが、
        // これで問題ない( どこかに書き込むと警告がでる )
        //  参考）
        //  https://github.com/dotnet/wpf/issues/1269#issuecomment-409932875
        //---------------------------------------------------------
        public bool PageIsLast
        {
            get
            {
                // True only at PageIndex 4 with five pages, for example (4 + 1) == 5.
                return (PageIndex + 1) == NumberOfPages;
            }
        }

        //------------------------------------------
        // Immutable property : ChannelItems
        //------------------------------------------
        public ObservableCollection<ReceiverChannelItem> ChannelItems
        { get; }

        //------------------------------------------
        // Mutable property : SelectedIndexOfChannelItems
        //------------------------------------------
        public int SelectedIndexOfChannelItems
        { get; set; }
        
        //------------------------------------------
        // Immutable property : DetectedTransmitters
        //------------------------------------------
        public ObservableCollection<string> DetectedTransmitters
        { get; }

        //------------------------------------------
        // Mutable property : SelectedIndexOfDetectedTransmitters
        //------------------------------------------
        private int selectedIndexOfDetectedTransmitters = -1;
        /// <summary>
        /// Index into DetectedTransmitters. A value of -1 means nothing is selected, and any index
        /// outside the list reads as no selection in SelectedTransmitterName.
        /// </summary>
        public int SelectedIndexOfDetectedTransmitters
        {
            get
            {
                return selectedIndexOfDetectedTransmitters;
            }
            set
            {
                if (selectedIndexOfDetectedTransmitters == value)   return;

                selectedIndexOfDetectedTransmitters = value;
                RaisePropertyChanged("SelectedIndexOfDetectedTransmitters");
            }
        }
        
        //------------------------------------------
        // Immutable property : PairingStarted
        //------------------------------------------
        public bool PairingStarted
        {
            get
            {
                // True from the moment the preparation page assigns the operation, even before
                // InitializePairing succeeds, until some path sets it back to null.
                return PairingOperation != null;
            }
        }

        //------------------------------------------
        // Mutable property : PairingFinished
        //------------------------------------------
        private bool pairingFinished = false;
        public bool PairingFinished
        {
            get
            {
                return pairingFinished;
            }
            set
            {
                // Set true on the finished page by OnNext and OnPairingError, and reset to false
                // only by OnContinue.
                if (pairingFinished != value)
                {
                    pairingFinished = value;
                    RaisePropertyChanged("PairingFinished");
                }
            }
        }

        //------------------------------------------
        // Immutable property : SelectedReceiverChannel
        //------------------------------------------
        private IReceiverChannel SelectedReceiverChannel
        {
            get
            {
                // SelectedIndexOfChannelItems has no change notification of its own. Out-of-range
                // values, including -1 or index 2 in a two-row list, yield null.
                if (SelectedIndexOfChannelItems < 0 || ChannelItems.Count <= SelectedIndexOfChannelItems)
                {
                    return null;
                }

                return ChannelItems[SelectedIndexOfChannelItems].ReceiverChannel;
            }
        }


        /// <summary>
        /// OnNext walks these pages in order with PageIndex++: start 0, channel selection 1,
        /// preparation 2, transmitter selection 3, finished 4.
        /// </summary>
        private static int StartPageIndex           { get { return 0; } }
        private static int SelectChannelPageIndex   { get { return 1; } }
        private static int PreparationPageIndex     { get { return 2; } }
        private static int SelectTransmitterPageIndex  { get { return 3; } }
        private static int PairingFinishedPageIndex { get { return 4; } }
        

        //----------------
        // Class : PairingWizardViewModel
        //----------------
        public PairingWizardViewModel() : this(Context.Instance.ModelLocator.GetInstance<IReceiverChannelCatalog>())
        {
        }

        //----------------
        // Class : PairingWizardViewModel
        //----------------
        public PairingWizardViewModel(IReceiverChannel targetReceiverChannel)
            : this(Context.Instance.ModelLocator.GetInstance<IReceiverChannelCatalog>(), targetReceiverChannel)
        {
        }

        //----------------
        // Class : PairingWizardViewModel
        //----------------
        public PairingWizardViewModel(IReceiverChannelCatalog receiverChannelCatalog)
            : this(receiverChannelCatalog, null)
        {
        }

        //----------------
        // Class : PairingWizardViewModel
        //----------------
        public PairingWizardViewModel(IReceiverChannelCatalog receiverChannelCatalog, IReceiverChannel targetReceiverChannel)
        {
            // The catalog is required because the event subscription and the channel list both
            // depend on it.
            if (receiverChannelCatalog == null)
            {
                throw new ArgumentNullException("receiverChannelCatalog");
            }

            // Both start equal. TargetReceiverChannel may later be replaced from the selection,
            // but the original value stays fixed and marks simplified mode.
            OriginalTargetReceiverChannel = targetReceiverChannel;
            TargetReceiverChannel = targetReceiverChannel;

            this.ReceiverChannelCatalog = receiverChannelCatalog;
            // A weak handler keeps the catalog from holding this view model alive. Cleanup removes
            // the handler again.
            WeakEventManager<IReceiverChannelCatalog, EventArgs>.AddHandler(ReceiverChannelCatalog, "ReceiverChannelsChanged", ReceiverChannelCatalog_ReceiverChannelsChanged);

            this.DeviceRepository = Context.Instance.ModelLocator.GetInstance<IDeviceRepository>();
            // Receivers are loaded before any list is built, so their Alive changes are observed
            // from the start.
            UpdateReceivers();

            ChannelItems = new ObservableCollection<ReceiverChannelItem>();
            SelectedIndexOfChannelItems = -1;

            DetectedTransmitters = new ObservableCollection<string>();
            // The field already starts at -1, so this assignment raises no notification.
            SelectedIndexOfDetectedTransmitters = -1;

            if (targetReceiverChannel != null)
            {
                //-------------------
                // シンプルモードで起動する場合
                //-------------------
                IsSimplifiedMode = true;
                // Simplified mode begins on the preparation page, and Previous and Continue are
                // disabled in this mode.
                PageIndex = PreparationPageIndex;
                
                // Only the given channel is listed, with no Alive filter, and it is dropped if it
                // is not displayable.
                MakeReceiverChannelItems(targetReceiverChannel);
                SelectedIndexOfChannelItems = 0;
            }
            else
            {
                //-------------------
                // 通常モードで起動する場合
                //-------------------
                IsSimplifiedMode = false;
                PageIndex = StartPageIndex;

                // The list holds only displayable channels whose receiver is alive, and the first
                // row is preselected when there is one.
                MakeReceiverChannelItems(receiverChannelCatalog);

                if (ChannelItems.Count > 0)
                {
                    SelectedIndexOfChannelItems = 0;
                }
            }
        }
        

        //-------------------
        // Method : Cleanup
        //-------------------
        public override void Cleanup()
        {
            // Releases the catalog subscription, all receiver status subscriptions (through the
            // Receivers setter) and any scan task before the base cleanup.
            WeakEventManager<IReceiverChannelCatalog, EventArgs>.RemoveHandler(ReceiverChannelCatalog, "ReceiverChannelsChanged", ReceiverChannelCatalog_ReceiverChannelsChanged);

            Receivers = new IReceiver[0];

            PairingListScanTask = null;

            base.Cleanup();
        }



        //-------------------
        // Method : OnPageIndexChanged
        //-------------------
        private void OnPageIndexChanged()
        {
            // The command properties return new instances, so raising their names makes the view
            // rebind and check can-execute again for the new page.
            this.RaisePropertyChanged("NextCommand");
            this.RaisePropertyChanged("PreviousCommand");
            this.RaisePropertyChanged("PageIsLast");
        }

        //--------------
        // Method : OnNext
        //--------------
        private void OnNext(Window window)
        {
            // Each branch either returns early, staying on the page or having jumped to the
            // finished page through OnPairingError, or falls through to PageIndex++. The start
            // page has no branch and just advances.
            if (IsSelectChannelPage(PageIndex))
            {
                if (!OnPrepareToEnterPreparationPage(window))
                {
                    return;
                }

                // The target is only replaced after the selection check passes, so a failed check
                // leaves the earlier target in place.
                TargetReceiverChannel = SelectedReceiverChannel;
            }
            else if (IsPreparationPage(PageIndex))
            {
                // A channel already being paired is refused before any operation is taken. A null
                // or empty model display name becomes "" in the message.
                if (TargetReceiverChannel.IsBeingPairedWithTransmitter)
                {
                    var deviceName = TargetReceiverChannel.Receiver.Model.ToDisplayName();
                    if (string.IsNullOrEmpty(deviceName))
                    {
                        deviceName = "";
                    }
                    OpenErrorMessageBox("Selected " + deviceName + " is already a pairing.", window);
                    OnPairingError();
                    return;
                }

                // Assigned before InitializePairing so PairingStarted is true and Abort or
                // OnPairingError can finalize it if a later step fails.
                PairingOperation = TargetReceiverChannel.PairingOperation;

                var result = PairingOperation.InitializePairing();
                if (result.IsFailure())
                {
                    // The failure text gets the communication suffix only when the result carries
                    // a connection error.
                    OpenErrorMessageBox(false, result.Is(CommonError.Code.ConnectionError), window);
                    OnPairingError();
                    return;
                }

                bool canceled = false;
                ITaskResult pairingListScanTaskResult = null;

                // Fails when the scan cannot start, yields no task, is canceled in the progress
                // window, or finds no transmitters.
                if (!StartScanningPairingList(window, out canceled, out pairingListScanTaskResult))
                {
                    // Stops the scan before finalizing. The stop result is consulted for a
                    // connection error only when the scan result reported none.
                    PairingOperation.StopPairingListScan();

                    var stopResult = FinalizePairing();

                    // taskResult is null when the scan never started, which counts as no
                    // connection error.
                    var connectionErrorOccurred = pairingListScanTaskResult?.Errors.ErrorsContainConnectionError() ?? false;
                    if (!connectionErrorOccurred)
                    {
                        connectionErrorOccurred = stopResult.Is(CommonError.Code.ConnectionError);
                    }

                    OpenErrorMessageBox(canceled, connectionErrorOccurred, window);
                    OnPairingError();

                    return;
                }

                // Fills the transmitter list, preselecting the first name, before PageIndex++
                // moves from 2 to 3.
                UpdateDetectedTransmitters();
            }
            else if (IsSelectTransmitterPage(PageIndex))
            {
                if (!OnPrepareForPairing(window))   return;

                // The scan is stopped so the list no longer changes while pairing runs.
                PairingOperation.StopPairingListScan();

                var pairingResult = ExecutePairing(window);
                // ExecutePairing returns null when any step fails. Here OnPairingError has already
                // moved to the finished page, so the method returns without PageIndex++.
                if (pairingResult == null)
                {
                    OnPairingError();

                    OpenErrorMessageBox(ErrorMessageText, window);

                    return;
                }

                // Finalized whatever the result code is, before any message box is shown.
                FinalizePairing();
                switch (pairingResult.Code)
                {
                    case PairingResultCode.Complete:
                    {
                        switch (pairingResult.ExtraCode)
                        {
                            case PairingResultExtraCode.None:
                            // A Complete result with GpChStatusStrange shows no message, while an
                            // Error result with the same extra code shows its own error text
                            // below.
                            case PairingResultExtraCode.GpChStatusStrange:
                                break;
                            case PairingResultExtraCode.BandUnmatch:
                                OpenInfoMessageBox("The band setting of the receiver and the transmitter is unmatch.", window);
                                break;
                            case PairingResultExtraCode.GroupUnmatch:
                                OpenInfoMessageBox("The group setting of the receiver and the transmitter is unmatch.", window);
                                break;
                            case PairingResultExtraCode.ChannelUnmatch:
                                OpenInfoMessageBox("The channel setting of the receiver and the transmitter is unmatch.", window);
                                break;
                        }
                    }
                    break;
                    case PairingResultCode.Error:
                        {
                            if (pairingResult.ExtraCode == PairingResultExtraCode.GpChStatusStrange)
                            {
                                OpenErrorMessageBox("The result of GP/CH is strange", window);
                            }
                            else
                            {
                                OpenErrorMessageBox(ErrorMessageText, window);
                            }
                        }
                        break;
                    case PairingResultCode.Aborted:
                        OpenErrorMessageBox(true, window);
                        break;
                    // NotFinished shows no message but still ends on the finished page.
                    case PairingResultCode.NotFinished:
                        break;
                }

                if (pairingResult.Code == PairingResultCode.Complete)
                {
                    // Only a Complete result records the name on the chosen row. The row index is
                    // still valid here because it is cleared a few lines later.
                    ChannelItems[SelectedIndexOfChannelItems].TransmitterName = SelectedTransmitterName;
                }

                // The pairing state is released and the finished flag set, then PageIndex++ moves
                // from 3 to 4. Setting the row index to -1 raises no notification.
                PairingListScanTask = null;
                PairingOperation = null;
                PairingFinished = true;
                SelectedIndexOfChannelItems = -1;
            }

            PageIndex++;
        }
        
        //--------------
        // Method : OnPrevious
        //--------------
        private void OnPrevious()
        {
        }

        //--------------
        // Method : OnContinue
        //--------------
        private void OnContinue()
        {
            // Clears the per-pairing state but keeps ChannelItems and their transmitter names, so
            // earlier results stay visible on the channel page.
            PairingFinished = false;

            PairingListScanTask = null;
            PairingOperation = null;

            DetectedTransmitters.Clear();
            SelectedIndexOfDetectedTransmitters = -1;

            if (ChannelItems.Count > 0)
            {
                SelectedIndexOfChannelItems = 0;
            }

            // Jumps straight to the channel page, skipping the start page.
            PageIndex = SelectChannelPageIndex;
        }

        //--------------
        // Method : OnPrepareToEnterPreparationPage
        //--------------
        private bool OnPrepareToEnterPreparationPage(Window window)
        {
            // With no valid row selected, an information box is sent through the messenger token
            // and false keeps OnNext on the current page.
            if (SelectedIndexOfChannelItems < 0 || ChannelItems.Count <= SelectedIndexOfChannelItems)
            {
                var message = new OpenMessageBoxMessage(
                    window,
                    "None is selected",
                    window.Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk,
                    MessageBoxResult.OK);
                Messenger.Default.Send(message, OpenMessageBoxMessage.Token);
                return false;
            }

            return true;
        }

        //--------------
        // Method : OnPrepareForPairing
        //--------------
        private bool OnPrepareForPairing(Window window)
        {
            // The same check applies to the transmitter list. With -1, or an index at or beyond
            // the count, pairing does not start.
            if (SelectedIndexOfDetectedTransmitters < 0 || DetectedTransmitters.Count <= SelectedIndexOfDetectedTransmitters)
            {
                var message = new OpenMessageBoxMessage(
                    window,
                    "None is selected",
                    window.Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk,
                    MessageBoxResult.OK);
                Messenger.Default.Send(message, OpenMessageBoxMessage.Token);
                return false;
            }

            return true;
        }

        //--------------
        // Method : OnPairingError
        //--------------
        private void OnPairingError()
        {
            // FinalizePairing reads PairingOperation, so it must run before the operation is set
            // to null. The direct jump to page 4 is why callers return instead of incrementing.
            FinalizePairing();

            PairingListScanTask = null;
            PairingOperation = null;
            PairingFinished = true;
            PageIndex = PairingFinishedPageIndex;
        }
        
        //-------------------
        // Method : MakeReceiverChannelItems
        //-------------------
        private void MakeReceiverChannelItems(IReceiverChannelCatalog receiverChannelCatalog)
        { 
            // The LINQ query is lazy and runs during the foreach. Channels without a receiver or
            // with a receiver that is not alive are filtered out, and non-displayable ones come
            // back null and are skipped.
            ChannelItems.Clear();
            
            // 受信機が検出されている場合
            var receiverChannelItems = receiverChannelCatalog.ReceiverChannels
                .Where(receiverChannel => (receiverChannel.Receiver?.Status.Alive ?? false))
                .Select(receiverChannel => CreateReceiverChannelItem(receiverChannel));

            foreach (var receiverChannelItem in receiverChannelItems)
            {
                if (receiverChannelItem != null)
                {
                    ChannelItems.Add(receiverChannelItem);
                }
            }
        }

        //-------------------
        // Method : MakeReceiverChannelItems
        //-------------------
        private void MakeReceiverChannelItems(IReceiverChannel receiverChannel)
        {
            // Simplified mode always has at most one row, and none if the channel is not
            // displayable.
            ChannelItems.Clear();

            var receiverChannelItem = CreateReceiverChannelItem(receiverChannel);
            if (receiverChannelItem != null)
            {
                ChannelItems.Add(receiverChannelItem);
            }
        }

        //-------------------
        // Method : CreateReceiverChannelItem
        //-------------------
        private static ReceiverChannelItem CreateReceiverChannelItem(IReceiverChannel receiverChannel)
        {
            // Null tells both MakeReceiverChannelItems overloads to leave this channel out.
            if (!receiverChannel.IsDisplayable)
            {
                return null;
            }

            return new ReceiverChannelItem
            {
                ReceiverChannel = receiverChannel,
                Name = MakeReceiverChannelName(receiverChannel),
                TransmitterName = ""
            };
        }

        //-------------------
        // Method : MakeReceiverChannelName
        //-------------------
        private static string MakeReceiverChannelName(IReceiverChannel receiverChannel)
        {
            // A channel without a receiver gets an empty name instead of a formatted one.
            var receiver = receiverChannel.Receiver;
            if (receiver == null)
            {
                return string.Empty;
            }

            var receiverName = receiver.Name;
            var channelNumber = MakeChannelNumber(receiverChannel);
            var destinationName = receiver.Destination().Name;
            // For example, a receiver named "R1" on ChannelIndex 0 whose destination name is "X"
            // gives "R1[CH1][X]".
            return string.Format("{0}[{1}][{2}]", receiverName, channelNumber, destinationName);
        }

        //-------------------
        // Method : MakeChannelNumber
        //-------------------
        private static string MakeChannelNumber(IReceiverChannel receiverChannel)
        {
            // ChannelIndex is zero-based and the label is one-based, so index 1 becomes "CH2".
            return string.Format("CH{0}", receiverChannel.ChannelIndex + 1);
        }

        //-------------------
        // Method : StartScanningPairingList
        //-------------------
        private bool StartScanningPairingList(Window window, out bool canceled, out ITaskResult taskResult)
        {
            // Every failure before the progress window reports canceled = false and a null
            // taskResult.
            if (!PairingOperation.StartPairingListScan())
            {
                canceled = false;
                taskResult = null;
                return false;
            }

            this.PairingListScanTask = PairingOperation.GetPairingListScanTask();
            if (this.PairingListScanTask == null)
            {
                canceled = false;
                taskResult = null;
                return false;
            }
            
            // The wrapper task is what the progress window runs and aborts through its Cancel
            // button.
            var startTask = new PairingListScanStartTask(this.PairingListScanTask);

            var message = new OpenProgressWindowMessage();
            message.OwnerWindow = window;
            message.TitleSource = new StringSource(null)
            {
                Value = window.Title,
            };
            message.MessageSource = new StringSource(null)
            {
                Value = "Scanning...",
            };
            message.Task = startTask;
            message.Aborter = startTask;
            message.AbortCaption = CommonConstants.Cancel;
            
            // Cleanup, the abort flag and the scan results are all read right after Send returns.
            Messenger.Default.Send(message, OpenProgressWindowMessage.Token);

            startTask.Cleanup();

            canceled = startTask.IsAborted;

            taskResult = this.PairingListScanTask.Result;

            // Zero pairable names count as failure even when the user did not cancel.
            var noDetection = this.PairingListScanTask.PairableTransmitterNames.Count() <= 0;

            return !(canceled || noDetection);
        }

        //-------------------
        // Method : ExecutePairing
        //-------------------
        private IPairingResult ExecutePairing(Window window)
        {
            // channelItemIndex holds the detected-transmitter index, which StartPairing receives
            // together with the transmitter name.
            int channelItemIndex = SelectedIndexOfDetectedTransmitters;
            if (channelItemIndex < 0 || channelItemIndex >= DetectedTransmitters.Count)
            {
                return null;
            }

            string selectedTransmitterName = SelectedTransmitterName;
            if (selectedTransmitterName == null)
            {
                return null;
            }

            if (!PairingOperation.StartPairing(channelItemIndex, selectedTransmitterName))
            {
                return null;
            }

            var pairingTask = PairingOperation.GetPairingTask();
            if (pairingTask == null)
            {
                return null;
            }

            var message = new OpenProgressWindowMessage();
            message.OwnerWindow = window;
            message.TitleSource = new StringSource(null)
            {
                Value = window.Title,
            };
            message.Task = pairingTask;
            message.Aborter = pairingTask;
            message.AbortCaption = CommonConstants.Cancel;

            // The progress window takes its message text from this status source, which is cleaned
            // up once Send returns.
            var messageSource = new PairingStatusSource(pairingTask);
            message.MessageSource = messageSource;

            Messenger.Default.Send(message, OpenProgressWindowMessage.Token);

            messageSource.Cleanup();

            CleanupUtility.Cleanup(pairingTask);

            // The caller treats a null result as failure, just like the early returns above.
            return pairingTask.Result;
        }

        //-------------------
        // Method : FinalizePairing
        //-------------------
        private Result<IError> FinalizePairing()
        {
            // Without an initialized operation, the result carries a null error, so Abort and
            // OnPairingError can call this unconditionally.
            if (PairingOperation == null || !PairingOperation.PairingInitialized)
            {
                return new Result<IError>((IError)null);
            }

            return PairingOperation.FinalizePairing();
        }

        //-------------------
        // Method : UpdateDetectedTransmitters
        //-------------------
        private void UpdateDetectedTransmitters()
        {
            // Does nothing before a scan task exists.
            if (this.PairingListScanTask == null)
            {
                return;
            }
            
            // The old selection is read by name before the list is cleared. IndexOf gives -1 when
            // that name is gone, for example "B" selected in [A, B] and a new list [A, C].
            var selectedTransmitterName = SelectedTransmitterName;
            
            DetectedTransmitters.Clear();
            foreach (var detectedTransmitterName in PairingListScanTask.PairableTransmitterNames)
            {
                DetectedTransmitters.Add(detectedTransmitterName);
            }

            // With an empty new list the old index is kept, and SelectedTransmitterName then reads
            // null because the index is out of range.
            if (DetectedTransmitters.Count > 0)
            {
                if (selectedTransmitterName != null)
                {
                    SelectedIndexOfDetectedTransmitters = DetectedTransmitters.IndexOf(selectedTransmitterName);
                }
                else
                {
                    SelectedIndexOfDetectedTransmitters = 0;
                }
            }
        }

        //-------------------
        // Property : SelectedTransmitterName
        //-------------------
        private string SelectedTransmitterName
        {
            get
            {
                // Returns null for -1 or any index at or beyond the count, which
                // OnPrepareForPairing and ExecutePairing rely on.
                if (SelectedIndexOfDetectedTransmitters < 0 || DetectedTransmitters.Count <= SelectedIndexOfDetectedTransmitters)
                {
                    return null;
                }

                return DetectedTransmitters[SelectedIndexOfDetectedTransmitters];
            }
        }

        //-------------------
        // Method : OpenInfoMessageBox
        //-------------------
        private static void OpenInfoMessageBox(string messageText, Window ownerWindow)
        {
            var message = new OpenMessageBoxMessage(
                ownerWindow,
                messageText,
                ownerWindow.Title,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk,
                MessageBoxResult.OK);

            MessageUtility.Send(message);
        }

        //-------------------
        // Property : ErrorMessageText
        //-------------------
        private static string ErrorMessageText
        {
            get
            {
                return "The pairing process failed.";
            }
        }

        //-------------------
        // Method : OpenErrorMessageBox
        //-------------------
        private static void OpenErrorMessageBox(string messageText, Window ownerWindow)
        {
            var message = new OpenMessageBoxMessage(
                ownerWindow,
                messageText,
                ownerWindow.Title,
                MessageBoxButton.OK,
                MessageBoxImage.Hand,
                MessageBoxResult.OK);

            MessageUtility.Send(message);
        }


        //-------------------
        // Property : CancelMessageText
        //-------------------
        private static string CancelMessageText
        {
            get
            {
                return "The pairing process is canceled.";
            }
        }


        //-------------------
        // Method : OpenErrorMessageBox
        //-------------------
        private static void OpenErrorMessageBox(bool canceled, Window ownerWindow)
        {
            // True selects the cancel text and false selects the failure text.
            OpenErrorMessageBox(canceled ? CancelMessageText : ErrorMessageText, ownerWindow);
        }

        //-------------------
        // Method : OpenErrorMessageBox
        //-------------------
        private static void OpenErrorMessageBox(bool canceled, bool connectionErrorOccurred, Window ownerWindow)
        {
            // A connection error overrides cancellation. For example, canceled with a connection
            // error gives "The pairing process failed : The communication error occurred."
            var messageText = (canceled && !connectionErrorOccurred) ? CancelMessageText : ErrorMessageText;

            if (connectionErrorOccurred)
            {
                // The trailing period is trimmed so the suffix follows the sentence without a
                // doubled stop.
                if (messageText.EndsWith("."))
                {
                    messageText = messageText.TrimEnd('.');
                }

                messageText = messageText + " : The communication error occurred.";
            }

            OpenErrorMessageBox(messageText, ownerWindow);
        }

        //-------------------
        // Method : PairingListScanTask_PropertyChanged
        //-------------------
        private void PairingListScanTask_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Scan events are marshalled onto the UI thread. The list refreshes only on the
            // transmitter page, because the preparation page fills it explicitly after the scan.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    case "PairableTransmitterNames":
                        if (IsSelectTransmitterPage(PageIndex))
                        {
                            UpdateDetectedTransmitters();
                        }
                        break;
                }
            });
        }

        //-------------------
        // Method : EnumerateReceivers
        //-------------------
        private IEnumerable<IReceiver> EnumerateReceivers()
        {
            return DeviceRepository
                .FindDevices(x => x.Type == DeviceType.DWR)
                .OrderBy(x => x.IPAddress.ToString())
                .Select(x => x as IReceiver);
        }

        //-------------------
        // Method : UpdateReceivers
        //-------------------
        private void UpdateReceivers()
        {
            // Goes through the Receivers setter so status subscriptions follow the new set.
            Receivers = EnumerateReceivers().ToArray();
        }
        

        //-------------------
        // Method : ReceiverChannelCatalog_ReceiverChannelsChanged
        //-------------------
        private void ReceiverChannelCatalog_ReceiverChannelsChanged(object sender, EventArgs e)
        {
            // Runs on the UI thread, refreshing the receivers first so the rebuilt rows match the
            // current devices.
            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                UpdateReceivers();
                UpdateReceiverChannelItemsAndRestoreData();
            });
        }

        //-------------------
        // Method : ReceiverStatus_PropertyChanged
        //-------------------
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Alive changes matter because MakeReceiverChannelItems filters rows on Alive.
            if (e.PropertyName == "Alive")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    UpdateReceiverChannelItemsAndRestoreData();
                });
            }
        }

        //-------------------
        // Method : UpdateReceiverChannelItemsAndRestoreData
        //-------------------
        private void UpdateReceiverChannelItemsAndRestoreData()
        {
            // Simplified mode keeps its single fixed row and never rebuilds.
            if (OriginalTargetReceiverChannel != null)
            {
                return;
            }

            // ToArray takes the snapshot now; the lazy iterator would otherwise read ChannelItems
            // after MakeReceiverChannelItems has cleared it.
            var restoreInfos = EnumerateRestoreInfos().ToArray();

            MakeReceiverChannelItems(ReceiverChannelCatalog);

            RestoreReceiverChannelItemInfos(restoreInfos);
        }

        //-------------------
        // Method : EnumerateRestoreInfos
        //-------------------
        private IEnumerable<ReceiverChannelItemRestoreInfo> EnumerateRestoreInfos()
        {
            // The index counts every row, including skipped ones, so Selected lines up with
            // SelectedIndexOfChannelItems.
            int index = 0;

            foreach (var item in ChannelItems)
            {
                var receiverChannel = item.ReceiverChannel;
                var receiver = receiverChannel.Receiver;

                if (receiver != null)
                {
                    yield return new ReceiverChannelItemRestoreInfo
                    {
                        ReceiverChannel = receiverChannel,
                        IPAddress = receiver.IPAddress.ToString(),
                        ChannelIndex = receiverChannel.ChannelIndex,
                        TransmitterName = item.TransmitterName,
                        Selected = (index == SelectedIndexOfChannelItems)
                    };
                }

                index++;
            }
        }

        //-------------------
        // Method : RestoreReceiverChannelItemInfos
        //-------------------
        private void RestoreReceiverChannelItemInfos(IEnumerable<ReceiverChannelItemRestoreInfo> restoreInfos)
        {
            foreach (var restoreInfo in restoreInfos)
            {
                // A row that no longer exists after the rebuild gives -1, and its name and
                // selection are not carried over.
                int index = FindReceiverChannelItemIndex(restoreInfo);
                if (index != -1)
                {
                    ChannelItems[index].TransmitterName = restoreInfo.TransmitterName;

                    if (restoreInfo.Selected)
                    {
                        SelectedIndexOfChannelItems = index;
                        // Raised by hand because SelectedIndexOfChannelItems is an auto-property
                        // without notification.
                        RaisePropertyChanged("SelectedIndexOfChannelItems");
                    }
                }
            }
        }

        //-------------------
        // Method : FindReceiverChannelItemIndex
        //-------------------
        private int FindReceiverChannelItemIndex(ReceiverChannelItemRestoreInfo restoreInfo)
        {
            int index = 0;

            foreach (var item in ChannelItems)
            {
                var receiverChannel = item.ReceiverChannel;
                var receiver = receiverChannel.Receiver;

                // A match needs the same channel object, the same IP address text and the same
                // channel index. A channel without a receiver never matches.
                if (receiver != null &&
                    receiverChannel == restoreInfo.ReceiverChannel &&
                    receiver.IPAddress.ToString() == restoreInfo.IPAddress &&
                    receiverChannel.ChannelIndex == restoreInfo.ChannelIndex)
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        //-------------------
        // Method : IsStartPage
        //-------------------
        private static bool IsStartPage(int pageIndex)
        {
            return (pageIndex == StartPageIndex);
        }

        //-------------------
        // Method : IsSelectChannelPage
        //-------------------
        private static bool IsSelectChannelPage(int pageIndex)
        {
            // The page predicates compare against the page index constants, so OnNext and the
            // can-execute checks follow any change to those numbers.
            return (pageIndex == SelectChannelPageIndex);
        }

        //-------------------
        // Method : IsPreparationPage
        //-------------------
        private static bool IsPreparationPage(int pageIndex)
        {
            return (pageIndex == PreparationPageIndex);
        }

        //-------------------
        // Method : IsSelectTransmitterPage
        //-------------------
        private static bool IsSelectTransmitterPage(int pageIndex)
        {
            return (pageIndex == SelectTransmitterPageIndex);
        }

        //-------------------
        // Method : IsPairingFinishedPage
        //-------------------
        private static bool IsPairingFinishedPage(int pageIndex)
        {
            return (pageIndex == PairingFinishedPageIndex);
        }
    }
}
