using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewCommon;
using ToolkitIAbortable = Sony.WirelessStudio.Toolkit.IAbortable;
using ViewCommonIAbortable = Sony.WirelessStudio.ViewCommon.IAbortable;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Exposes one abort entry point through both abortable interfaces and passes it to the current
    /// inner abortable, at most once per inner object.
    /// </summary>
    internal class SpectrumScanAborter : ViewModelBase, ViewCommonIAbortable, ToolkitIAbortable
    {
        #region Field

        /// <summary>
        /// Inner abortable object.
        /// </summary>
        private ToolkitIAbortable innerAbortable;

        /// <summary>
        /// A value indicating whether to can abort or not.
        /// </summary>
        private bool canAbort;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SpectrumScanAborter"/> class.
        /// </summary>
        /// <param name="taskStatus">A spectrum scan task status.</param>
        internal SpectrumScanAborter(ITaskStatus taskStatus)
        {
            if (taskStatus == null)
            {
                throw new ArgumentNullException(nameof(taskStatus));
            }

            this.TaskStatus = taskStatus;
            // Abort is allowed from construction until the task status reports a restore or
            // aborted phase.
            this.canAbort = true;

            // The subscription is weak, so the task status does not keep this aborter alive;
            // Cleanup detaches it explicitly.
            Toolkit.PropertyChangedEventHelper.ObserveWeakly(this.TaskStatus, this.TaskStatus_PropertyChanged);
        }

        /// <summary>
        /// Cleanup this instance.
        /// </summary>
        public override void Cleanup()
        {
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(this.TaskStatus, this.TaskStatus_PropertyChanged);
            base.Cleanup();
        }

        /// <summary>
        /// Gets a task status.
        /// </summary>
        private ITaskStatus TaskStatus { get; }

        /// <summary>
        /// Gets or sets a inner interface.
        /// </summary>
        public ToolkitIAbortable InnerAbortable
        {
            get
            {
                return this.innerAbortable;
            }

            set
            {
                if (this.innerAbortable != value)
                {
                    this.innerAbortable = value;

                    // Giving a new inner object turns aborting back on, even after an earlier
                    // Abort has turned it off.
                    this.OnInnerAbortableChanged();
                }
            }
        }

        /// <summary>
        /// The process called when the InnerAbortable property changed.
        /// </summary>
        private void OnInnerAbortableChanged()
        {
            // It is possible to abort now.
            this.CanAbort = true;
        }

        /// <summary>
        /// The process of abort.
        /// </summary>
        public void Abort()
        {
            // Repeated requests are ignored after the first successful abort or once the scan is
            // in a phase that cannot be interrupted.
            if (!this.CanAbort)
            {
                // Abort is not possible.
                return;
            }

            // With no inner object set the request is dropped and CanAbort stays true, so a later
            // attempt can still go through.
            if (this.InnerAbortable != null)
            {
                this.InnerAbortable.Abort();

                // Disabling after the call stops a second Abort from reaching the same inner
                // object.
                this.CanAbort = false;
            }
        }

        /// <summary>
        /// Gets or sets a property value of CanAbort.
        /// </summary>
        public bool CanAbort
        {
            get
            {
                return this.canAbort;
            }

            set
            {
                if (this.canAbort != value)
                {
                    this.canAbort = value;
                    this.RaisePropertyChanged("CanAbort");
                }
            }
        }

        /// <summary>
        /// Updates the value of CanAbort property.
        /// </summary>
        private void UpdateCanAbort()
        {
            // Code is cast to the scan status enum, so its values must line up with
            // MultipleSpectrumChannelScanStatusType.
            MultipleSpectrumChannelScanStatusType code = (MultipleSpectrumChannelScanStatusType)this.TaskStatus.Code;

            // It is impossible to abort while the settings are restored or after the scan is aborted.
            if (code == MultipleSpectrumChannelScanStatusType.RestoringGpCh ||
                code == MultipleSpectrumChannelScanStatusType.RestoringTXPowerSave ||
                code == MultipleSpectrumChannelScanStatusType.AbortingSpectrumScan)
            {
                // Abort is impossible
                this.CanAbort = false;
            }
            else
            {
                // Abort is possible
                this.CanAbort = true;
            }
        }

        /// <summary>
        /// Invokes when the scan task status's property changed.
        /// </summary>
        /// <param name="sender">The sender obkect.</param>
        /// <param name="e">The event object.</param>
        private void TaskStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Code")
            {
                // Code may change on a worker thread; CanAbort is bound to the UI, so it is
                // updated on the dispatcher.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        this.UpdateCanAbort();
                    });
            }
        }
    }
}
