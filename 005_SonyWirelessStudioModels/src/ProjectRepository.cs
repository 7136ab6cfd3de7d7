/*
 * Holds the currently open project and raises PropertyChanged with the name CurrentProject only
 * when a different reference is assigned; ProjectInfoChangeWatcher filters on that exact name.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.Models
{
    public class ProjectRepository : ObservableObject, IProjectRepository
    {
        private ModelInterfaces.IProject currentProject;

        public ModelInterfaces.IProject CurrentProject
        {
            get
            {
                return currentProject;
            }

            set
            {
                if (currentProject != value)
                {
                    currentProject = value;
                    RaisePropertyChanged("CurrentProject");
                }
            }
        }
    }
}
