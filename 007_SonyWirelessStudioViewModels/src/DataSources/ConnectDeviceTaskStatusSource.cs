/*
 * Supplies a status line of the form "Checking <target>." for a connect-device task and rebuilds
 * it whenever the task's TargetName changes. The text is set once in the constructor. After that
 * it is kept current through a weak PropertyChanged subscription, which Cleanup removes, and
 * updates are posted to the UI thread.
 */
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.ComponentModel;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class ConnectDeviceTaskStatusSource : ViewModelBase, IStringSource
    {
        public ConnectDeviceTaskStatusSource( IConnectDeviceTaskDetailStatus taskStatus )
        {
            if (taskStatus == null)
            {
                throw new ArgumentNullException( "taskStatus" );
            }

            TaskStatus = taskStatus;
            // Filled before subscribing, so Value already holds the formatted text once the object
            // is built.
            UpdateValue();

            PropertyChangedEventHelper.ObserveWeakly( TaskStatus, TaskStatus_PropertyChanged );
        }

        private IConnectDeviceTaskDetailStatus TaskStatus { get; }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly( TaskStatus, TaskStatus_PropertyChanged );
            base.Cleanup();
        }

        /// <summary>
        /// Gets/sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Compares by string value, so rebuilding the same text raises no notification.
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged( "Value" );
                }
            }
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        private void UpdateValue()
        {
            Value = string.Format( "Checking {0}.\nWait a moment..", TaskStatus.TargetName );
        }

        /// <summary>
        /// Handles the PropertyChanged event of the TaskStatus control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void TaskStatus_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Changes to any other property of the task are ignored.
            if (e.PropertyName == "TargetName")
            {
                // CheckBeginInvokeOnUI runs the update at once when already on the UI thread and
                // otherwise queues it there.
                DispatcherHelper.CheckBeginInvokeOnUI( () =>
                {
                    UpdateValue();
                } );
            }
        }

        private string _value = string.Empty;
    }
}
