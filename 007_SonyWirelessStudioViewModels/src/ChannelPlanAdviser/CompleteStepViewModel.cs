using System.Windows;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Complete step view model class
    /// </summary>
    public class CompleteStepViewModel: StepViewModel
    {
        /// <summary>
        /// Constructor of CompleteStepViewModel
        /// </summary>
        /// <param name="data">Dara model that this ViewModel refers to.</param>
        /// <param name="cpaDataManager">CPADataManager model for this ViewModel</param>
        public CompleteStepViewModel(CPACommonData data, ICPADataManager cpaDataManager):
            base(data, cpaDataManager)
        {
            // The completion step can always be selected, whatever mode is chosen.
            IsSelectable = true;

            // Reflecting the recommended GP/CH is on by default each time this step is built.
            this.ReflectRecommendedGpChChecked = true;
        }

        private bool reflectRecommendedGpChChecked;
        public bool ReflectRecommendedGpChChecked
        {
            get { return reflectRecommendedGpChChecked; }
            set { if (reflectRecommendedGpChChecked != value) { reflectRecommendedGpChChecked = value; RaisePropertyChanged("ReflectRecommendedGpChChecked"); } }
        }
    }
}
