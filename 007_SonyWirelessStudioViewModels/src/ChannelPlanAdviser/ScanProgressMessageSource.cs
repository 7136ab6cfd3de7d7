using System.ComponentModel;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Represents a message source of repeated spectrum analyze.
    /// </summary>
    internal class ScanProgressMessageSource : ViewModelBase, IStringSource
    {
        #region Field

        /// <summary>
        /// Value.
        /// </summary>
        private string _value;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanProgressMessageSource"/> class.
        /// </summary>
        /// <param name="runningScanTaskStatus">Running scan task status interface.</param>
        /// <param name="runningScanStatus">Running scan status interface.</param>
        /// <param name="repeatCount">Repeat count.</param>
        public ScanProgressMessageSource(ITaskStatus runningScanTaskStatus, IMultipleSpectrumChannelScanStatus runningScanStatus, int repeatCount)
        {
            this.RunningScanTaskStatus = runningScanTaskStatus;
            this.RunningScanStatus = runningScanStatus;
            // The counter starts at 1 so the first message reads "(1/N)" before any ScanTimes
            // change has arrived.
            this.RepeatNumer = 1;
            // The denominator is fixed for the life of this instance; with a repeat count of 3 the
            // analyzer message runs from "(1/3)" to "(3/3)".
            this.RepeatDenom = repeatCount;
        }

        /// <summary>
        /// Does the initialization.
        /// </summary>
        /// <returns>The returns this instance.</returns>
        public ScanProgressMessageSource Initialize()
        {
            // Update runs before observing, so Value holds a message from the start;
            // CurrentScanStatusType is still its default at this point.
            this.Update();
            // Observe must be paired with the Unobserve calls in Cleanup, or the status objects
            // keep calling into this instance after it is discarded.
            PropertyChangedEventHelper.Observe(this.RunningScanTaskStatus, this.ScanTaskStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.RunningScanStatus, this.ScanStatus_PropertyChanged);

            return this;
        }

        /// <summary>
        /// Cleanup this instance.
        /// </summary>
        public override void Cleanup()
        {
            // Both handlers are detached here; Cleanup is the only place that undoes the
            // subscriptions made in Initialize.
            PropertyChangedEventHelper.Unobserve(this.RunningScanTaskStatus, this.ScanTaskStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.RunningScanStatus, this.ScanStatus_PropertyChanged);
            base.Cleanup();
        }

        #region Properties

        /// <summary>
        /// Gets or sets a property value of value.
        /// </summary>
        public string Value
        {
            get
            {
                return this._value;
            }

            set
            {
                if (this._value != value)
                {
                    this._value = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the repeat numer.
        /// </summary>
        /// <value>The repeat numer.</value>
        private int RepeatNumer { get; set; }

        /// <summary>
        /// Gets the repeat denom.
        /// </summary>
        /// <value>The repeat denom.</value>
        private int RepeatDenom { get; }

        /// <summary>
        /// Gets or sets the running scan task status.
        /// </summary>
        /// <value>The running scan task status.</value>
        private ITaskStatus RunningScanTaskStatus { get; set; }

        /// <summary>
        /// Gets or sets the running scan status.
        /// </summary>
        /// <value>The running scan status.</value>
        private IMultipleSpectrumChannelScanStatus RunningScanStatus { get; set; }

        /// <summary>
        /// Gets or sets the current scan status type.
        /// </summary>
        /// <value>The current scan status type.</value>
        private MultipleSpectrumChannelScanStatusType CurrentScanStatusType { get; set; }

        #endregion

        /// <summary>
        /// Update the value by current scan status.
        /// </summary>
        private void Update()
        {
            // A status type with no case here leaves Value unchanged, so the previous message
            // stays on screen.
            switch (this.CurrentScanStatusType)
            {
                case MultipleSpectrumChannelScanStatusType.SettingTXSleep:
                    this.Value = "Now set all transmitters to \"Sleep mode\".";
                    break;
                case MultipleSpectrumChannelScanStatusType.RunningSpectrumScan:
                    // The count shows the pass in progress, for example "(2/5)" after ScanTimes
                    // reports one finished pass.
                    this.Value = string.Format("Now running spectrum analyzer. ({0}/{1})", this.RepeatNumer, this.RepeatDenom);
                    break;
                case MultipleSpectrumChannelScanStatusType.RestoringGpCh:
                    this.Value = "Now restoring GP/CH setting of all receivers.";
                    break;
                case MultipleSpectrumChannelScanStatusType.RestoringTXPowerSave:
                    this.Value = "Now restoring power save setting of all transmitters.";
                    break;
                case MultipleSpectrumChannelScanStatusType.AbortingSpectrumScan:
                    this.Value = "Scan sequence is aborted.";
                    break;
            }
        }

        /// <summary>
        /// Invokes when the scan status's property changed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event object.</param>
        private void ScanStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If ScanTimes property is changed from the runner.
            if (e.PropertyName == "ScanTimes")
            {
                // The runner may raise the change on another thread, so the properties bound to
                // the UI are updated on the dispatcher.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        // This is read inside the queued callback, so ScanTimes is taken when the
                        // callback runs, not when the event was raised.
                        var status = sender as IMultipleSpectrumChannelScanStatus;

                        // Spectrum data acquisition counter.
                        this.RepeatNumer = status.ScanTimes + 1;
                        // Value changes only while the current status is RunningSpectrumScan; in other
                        // states only the stored counter moves.
                        this.Update();
                    });
            }
        }

        /// <summary>
        /// Invokes when the scan task status's property changed.
        /// </summary>
        /// <param name="sender">The sender obkect.</param>
        /// <param name="e">The event object.</param>
        private void ScanTaskStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of Code switches the displayed phase; other properties of the task
            // status are ignored.
            if (e.PropertyName == "Code")
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        var status = sender as ITaskStatus;

                        // Code is cast directly, so the task status codes must match the values of
                        // MultipleSpectrumChannelScanStatusType.
                        this.CurrentScanStatusType = (MultipleSpectrumChannelScanStatusType)status.Code;
                        this.Update();
                    });
            }
        }
    }
}
