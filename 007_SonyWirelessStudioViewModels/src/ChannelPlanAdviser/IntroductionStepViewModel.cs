using System.Windows;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Introduction ViewModel
    /// </summary>
    public class IntroductionStepViewModel : StepViewModel
    {
        /// <summary>
        /// Constructor of IntroductionStepViewModel
        /// </summary>
        /// <param name="data">Dara model that this ViewModel refers to.</param>
        /// <param name="cpaDataManager">CPADataManager model for this ViewModel</param>
        public IntroductionStepViewModel(CPACommonData data, ICPADataManager cpaDataManager):
            base(data, cpaDataManager)
        {
            IsSelectable = true;
        }

        /// <summary>
        /// Basic Mode Radio button 
        /// </summary>
        public bool BasicModeChecked
        {
            // Both radio buttons are views of the single AdvancedMode flag, so they cannot both be
            // checked.
            get { return !CPACommonData.AdvancedMode; }
            set {
                CPACommonData.AdvancedMode = !value;
            }
        }
        

        /// <summary>
        /// Advanced Mode Radio button 
        /// </summary>
        public bool AdvancedModeChecked
        {
            get { return CPACommonData.AdvancedMode; }
            set { 
                CPACommonData.AdvancedMode = value;
            }
        }

        /// <summary>
        /// A change to AdvancedMode, from these setters or from elsewhere, must refresh both
        /// buttons; the setters raise nothing themselves.
        /// </summary>
        protected override void OnDataPropertyChanged(string propertyName)
        {
            if (propertyName == "AdvancedMode")
            {
                RaisePropertyChanged("BasicModeChecked");
                RaisePropertyChanged("AdvancedModeChecked");
            }
        }

    }
}
