using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Represents a class providing Quality Level (QL) data.
    /// </summary>
    public class QLDataSource : ObservableObject, ICleanup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QLDataSource"/> class.
        /// </summary>
        public QLDataSource()
            : this(Context.Instance.ModelLocator.GetInstance<IConfiguration>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QLDataSource"/> class with optional name for model locator.
        /// </summary>
        /// <param name="configuration">The <see cref="IConfiguration"/> instance to be used in this class.</param>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="configuration"/> is null.</exception>
        public QLDataSource(IConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            Configuration = configuration;
            QLs = new ObservableCollection<ushort>();
            // Weak subscription, so the configuration does not keep this source alive. Cleanup
            // removes it explicitly.
            PropertyChangedEventHelper.ObserveWeakly(Configuration, Configuration_PropertyChanged);
            // Decides right away whether to sample. At this point there is no receiver, so it
            // stops and clears.
            UpdateCapturing();

            // for Human Interface
            var developerConfiguration = Context.Instance.ModelLocator.GetInstance<IDeveloperConfiguration>();
            // Demo mode writes random QL values in 3540..5139 every 1.26 s. Ticks are skipped
            // while no channel is assigned.
            if (developerConfiguration.GetBool(@"StatusViewer", @"StatusMeterDemo", false))
            {
                var random = new Random();
                var demoTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 1, 260) };
                demoTimer.Tick += (s, e) =>
                {
                    if (receiverChannel == null)
                        return;
                    receiverChannel.Status.RxStatus.QL = (UInt16)(random.Next(1600) + 3540);
                    OnReceiverChannelChanged();
                    UpdateQLs();
                };
                demoTimer.Start();
            }
        }

        /// <summary>
        /// Gets the <see cref="ObservableCollection{T}"/>  containing QL data.
        /// </summary>
        /// <value>
        /// The <see cref="ObservableCollection{T}"/> containing QL data.
        /// </value>
        public ObservableCollection<UInt16> QLs { get; }

        /// <summary>
        /// Gets or sets the <see cref="IReceiverChannel"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IReceiverChannel"/>.
        /// </value>
        public IReceiverChannel ReceiverChannel
        {
            get
            {
                return receiverChannel;
            }
            set
            {
                if (receiverChannel != value)
                {
                    receiverChannel = value;
                    OnReceiverChannelChanged();
                    UpdateCapturing();
                }
            }
        }
        #region Private

        /// <summary>
        /// Called when <see cref="ReceiverChannel"/> changed.
        /// </summary>
        void OnReceiverChannelChanged()
        {
            // The receiver status setter re-subscribes and re-evaluates capturing. ParentReceiver
            // is assigned afterwards, so the setter evaluates capturing again once it is current.
            ReceiverStatus = receiverChannel?.Receiver?.Status;
            ReceiverChannelRxStatus = receiverChannel?.Status.RxStatus;

            // for ItemsControl on PBUnit virtual PropertyList
            PropertyChangedEventHelper.UnobserveWeakly(receiverChannel, ReceiverChannel_PropertyChanged);
            ParentReceiver = receiverChannel?.Receiver;
            if (ParentReceiver != null && ParentReceiver.Parent is IPortableBaseUnit)
            {
                PropertyChangedEventHelper.ObserveWeakly(receiverChannel, ReceiverChannel_PropertyChanged);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IReceiverStatus"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IReceiverStatus"/>.
        /// </value>
        IReceiverStatus ReceiverStatus
        {
            get
            {
                return receiverStatus;
            }
            set
            {
                if (receiverStatus != value)
                {
                    // Moves the weak subscription from the old status to the new one before
                    // capturing is re-evaluated against the new status.
                    PropertyChangedEventHelper.UnobserveWeakly(receiverStatus, ReceiverStatus_PropertyChanged);
                    receiverStatus = value;
                    PropertyChangedEventHelper.ObserveWeakly(receiverStatus, ReceiverStatus_PropertyChanged);
                    UpdateCapturing();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IReceiverChannelRxStatus"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IReceiverChannelRxStatus"/>.
        /// </value>
        IReceiverChannelRxStatus ReceiverChannelRxStatus { get; set; }

        /// <summary>
        /// Gets the <see cref="IConfiguration"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IConfiguration"/>.
        /// </value>
        IConfiguration Configuration { get; }

        /// <summary>
        /// Gets or sets the specify <see cref="IReceiver"/> connected to PB. Otherwise, <see langword="null"/>.
        /// </summary>
        /// <value>
        /// True only when this is not null and not null on <see cref="ReceiverChannel"/>.
        /// </value>
        /// <remarks>
        /// Note: For ItemsControl on PBUnit virtual PropertyList.
        /// </remarks>
        IReceiver ParentReceiver { get; set; }
        #endregion

        #region Basic operations

        /// <summary>
        /// Detaches all three subscriptions and releases this instance's share of the shared timer.
        /// Clearing ReceiverChannel last resets the cached status through OnReceiverChannelChanged.
        /// </summary>
        public void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(Configuration, Configuration_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(receiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(receiverChannel, ReceiverChannel_PropertyChanged);
            StopUpdateTimer();
            ReceiverChannelRxStatus = null;
            ReceiverStatus = null;
            ReceiverChannel = null;
        }

        #endregion

        #region Data updating

        /// <summary>
        /// The number of samples.
        /// </summary>
        static readonly int NumberOfSamples = 10;

        /// <summary>
        /// Updates QLs.
        /// </summary>
        void UpdateQLs()
        {
            var rxStatus = ReceiverChannelRxStatus;
            if (rxStatus == null)
                return;
            // Appends first, then drops the oldest, so the count never exceeds NumberOfSamples
            // once the add has settled. Example: the 11th reading evicts the 1st.
            QLs.Add(rxStatus.QL);
            if (QLs.Count > NumberOfSamples)
                QLs.RemoveAt(0);
        }

        /// <summary>
        /// Clears QLs.
        /// </summary>
        void ClearQLs()
        {
            QLs.Clear();
        }

        /// <summary>
        /// Updates capturing status.
        /// </summary>
        void UpdateCapturing()
        {
            // Stopping also discards the collected samples, so a resumed capture starts from an
            // empty window.
            if (CanCapture())
                StartUpdateTimer();
            else
            {
                StopUpdateTimer();
                ClearQLs();
            }
        }

        /// <summary>
        /// Determines whether capturing can be started or not.
        /// </summary>
        /// <returns><see langword="true"/> if capturing can be started; otherwise, <see langword="false"/>.</returns>
        bool CanCapture()
        {
            // Base-unit receivers must also have an active channel. ReceiverChannel is read
            // without a null check, and ParentReceiver is non-null only when a channel was set.
            if (ParentReceiver?.Parent is IPortableBaseUnit)
            {
                return Configuration.RunningMode == RunningMode.Online && ReceiverStatus != null && ReceiverStatus.Alive && ReceiverChannel.IsActive;
            }
            else
            {
                return Configuration.RunningMode == RunningMode.Online && ReceiverStatus != null && ReceiverStatus.Alive;
            }
        }

        /// <summary>
        /// Gets the <see cref="DispatcherTimer"/> of update.
        /// </summary>
        /// <value>
        /// The <see cref="DispatcherTimer"/> of update.
        /// </value>
        static DispatcherTimer UpdateTimer { get; set; }

        /// <summary>
        /// Gets or sets the reference count of <see cref="UpdateTimer"/>.
        /// </summary>
        static int UpdateTimerReferenceCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a timer related to QL is enabled or not.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if a timer related to QL is enabled; otherwise, <see langword="false"/>.
        /// </value>
        bool UpdateTimerEnabled { get; set; }

        /// <summary>
        /// Starts updating.
        /// </summary>
        void StartUpdateTimer()
        {
            // The per-instance flag makes start idempotent, so the reference count rises at most
            // once per instance.
            if (UpdateTimerEnabled)
                return;
            if (UpdateTimer == null)
            {
                UpdateTimer = new DispatcherTimer();
                UpdateTimer.Interval = new TimeSpan(0, 0, 0, 1, 260);
                UpdateTimerReferenceCount = 0;
            }
            UpdateTimerEnabled = true;
            UpdateTimer.Tick += UpdateTimer_Tick;
            ++UpdateTimerReferenceCount;
            if (!UpdateTimer.IsEnabled)
                UpdateTimer.Start();
        }

        /// <summary>
        /// Stops updating.
        /// </summary>
        void StopUpdateTimer()
        {
            if (!UpdateTimerEnabled)
                return;
            UpdateTimerEnabled = false;
            UpdateTimer.Tick -= UpdateTimer_Tick;
            --UpdateTimerReferenceCount;
            // The shared timer stops only when the last active instance releases it. The timer
            // object itself is kept for reuse.
            if (UpdateTimerReferenceCount == 0)
            {
                if (UpdateTimer.IsEnabled)
                    UpdateTimer.Stop();
            }
        }

        /// <summary>
        /// Called when the <see cref="UpdateTimer"/> ticked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        void UpdateTimer_Tick(object sender, EventArgs e)
        {
            UpdateQLs();
        }
        #endregion

        #region Event handling

        [SuppressMessage("Microsoft.Maintainability", "CA1508:AvoidDeadConditionalCode", Justification = "DispatcherHelpter.CheckBeginInvokeOnUI(Action) actually null checks while other logic checks nullity while a warning emerges in the inspection.")]
        /// <summary>
        /// Handles the <see cref="Configuration.PropertyChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes can arrive off the UI thread. Marshalling there keeps the timer and
            // collection work on the dispatcher.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    case "RunningMode":
                        UpdateCapturing();
                        break;
                }
            });
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1508:AvoidDeadConditionalCode", Justification = "DispatcherHelpter.CheckBeginInvokeOnUI(Action) actually null checks while other logic checks nullity while a warning emerges in the inspection.")]
        /// <summary>
        /// Handles the <see cref="IReceiverStatus.PropertyChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    case "Alive":
                        UpdateCapturing();
                        break;
                }
            });
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1508:AvoidDeadConditionalCode", Justification = "DispatcherHelpter.CheckBeginInvokeOnUI(Action) actually null checks while other logic checks nullity while a warning emerges in the inspection.")]
        /// <summary>
        /// Handles the <see cref="IReceiverChannel.PropertyChanged" /> event.
        /// </summary>
        /// <param name="sender">The caller of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    case "IsActive":
                        UpdateCapturing();
                        break;
                }
            });
        }
        #endregion

        IReceiverChannel receiverChannel;
        IReceiverStatus receiverStatus;
    }
}
