/*
 * Turns the progress of a load-settings task into a status line for display. Value holds text
 * chosen from the task's Code, and for two codes the task's AdditionalInfo is quoted into that
 * text. After construction, Initialize must be called once to fill Value and start observing the
 * task. Cleanup stops observing.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels
{
    internal class LoadSettingStatusMessageSource : ViewModelBase, IStringSource
    {
        private string _value;

        public LoadSettingStatusMessageSource(ITaskStatus taskStatus)
        {
            if (taskStatus == null)
            {
                throw new System.ArgumentNullException(nameof(taskStatus));
            }

            TaskStatus = taskStatus;
        }

        /// <summary>
        /// Sets the first text before subscribing, then returns the same instance so that creation
        /// and initialization can be chained.
        /// </summary>
        public LoadSettingStatusMessageSource Initialize()
        {
            Update();
            PropertyChangedEventHelper.Observe(TaskStatus, TaskStatus_PropertyChanged);

            return this;
        }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(TaskStatus, TaskStatus_PropertyChanged);
            base.Cleanup();
        }

        private ITaskStatus TaskStatus { get; }

        public string Value
        {
            get { return _value; }
            set
            {
                // Raises PropertyChanged only when the text actually changes.
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged(nameof(Value));
                }
            }
        }

        private void Update()
        {
            // Code is cast to LoadSettingTaskStatusType, and any code not listed here gives an
            // empty string. Example: LoadingSettings with AdditionalInfo X gives the loading text
            // with X in quotes.
            switch ((LoadSettingTaskStatusType)TaskStatus.Code)
            {
                case LoadSettingTaskStatusType.ComparingSettingsWithDevice:
                    Value = @"Now comparing actual devices with settings on Wireless Studio...";
                    break;

                case LoadSettingTaskStatusType.LoadingSettings:
                    Value = @"Now loading settings of """ + TaskStatus.AdditionalInfo + @"""...";
                    break;

                case LoadSettingTaskStatusType.PreparingToLoadTXSettings:
                    Value = @"Now preparing to load transmitter's setting...";
                    break;

                case LoadSettingTaskStatusType.LoadingTXSettings:
                    Value = @"Now loading settings of """ + TaskStatus.AdditionalInfo + @"""'s transmitter...";
                    break;

                case LoadSettingTaskStatusType.Finalizing:
                    Value = @"Now finalizing loading settings process...";
                    break;

                default:
                    Value = string.Empty;
                    break;
            }
        }

        private void TaskStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Code or AdditionalInfo rebuild the text; changes to other properties
            // are ignored.
            switch (e.PropertyName)
            {
                case nameof(ITaskStatus.Code):
                case nameof(ITaskStatus.AdditionalInfo):
                    Update();
                    break;
            }
        }
    }
}
