/*
 * Base for channel plan adviser step view models. It holds the shared common data and data manager
 * and forwards every common-data PropertyChanged event to OnDataPropertyChanged for subclasses. It
 * exposes IsSelectable, IsSelected and Complete flags that notify only on change. Subclasses
 * override Complete, RevertEdit, OnLoadedCPAFile and Close.
 */
using System;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;
using System.ComponentModel;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using log4net;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    public class StepViewModel : ViewModelBase
    {
        protected CPACommonData CPACommonData { get; private set; }
        protected ICPADataManager CPADataManager { get; private set; }

        /// <summary>
        /// Both arguments are required; subscribing here means Cleanup must run to drop the
        /// subscription.
        /// </summary>
        public StepViewModel(CPACommonData data, ICPADataManager cpaDataManager)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (cpaDataManager == null)
            {
                throw new ArgumentNullException(nameof(cpaDataManager));
            }
            CPACommonData = data;
            CPACommonData.PropertyChanged += Data_PropertyChanged;
            CPADataManager = cpaDataManager;
        }

        public override void Cleanup()
        {
            // Detaching stops the shared data from calling into a step that has been cleaned up.
            CPACommonData.PropertyChanged -= Data_PropertyChanged;
            base.Cleanup();
        }

        private bool isSelectable;
        public bool IsSelectable
        {
            get { return isSelectable; }
            set { if (isSelectable != value) { isSelectable = value; RaisePropertyChanged("IsSelectable"); } }
        }

        private bool isSelected;
        public virtual bool IsSelected
        {
            get { return isSelected; }
            set { if (isSelected != value) { isSelected = value; RaisePropertyChanged("IsSelected"); } }
        }

        private bool complete;
        public virtual bool Complete
        {
            get { return complete; }
            set { if (complete != value) { complete = value; RaisePropertyChanged("Complete"); } }
        }

        /// <summary>
        /// Both navigation checks allow movement here; subclasses may override them.
        /// </summary>
        public virtual bool CanMoveNextStep
        {
            get { return true; }
        }

        public virtual bool CanMovePreviousStep
        {
            get { return true; }
        }

        protected virtual void OnDataPropertyChanged(string propertyName)
        {

        }

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnDataPropertyChanged(e.PropertyName);
        }

        public virtual void RevertEdit()
        {
            // The default revert only clears completion; subclasses add their own resets.
            Complete = false;
        }

        public virtual void OnLoadedCPAFile()
        {
        }

        public virtual void Close()
        {
        }

    }

}
