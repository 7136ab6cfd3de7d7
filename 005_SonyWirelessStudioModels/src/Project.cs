/*
 * Holds the state of an open project: its file info and dirty flag raise PropertyChanged when they
 * change, while CoreData is an unnotified, lock-guarded slot for arbitrary data.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class Project : ObservableObject, IProject
    {
        private IProjectFileInfo associatedFileInfo;
        private bool             isDirty;
        private object           coreData;

        public IProjectFileInfo AssociatedFileInfo
        {
            get
            {
                return associatedFileInfo;
            }

            set
            {
                if (associatedFileInfo != value)
                {
                    associatedFileInfo = value;
                    RaisePropertyChanged("AssociatedFileInfo");
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            // ProjectInfoChangeWatcher listens for the IsDirty name raised here to decide whether
            // to keep watching for edits; setting the same value again raises nothing.
            set
            {
                if (isDirty != value)
                {
                    isDirty = value;
                    RaisePropertyChanged("IsDirty");
                }
            }
        }

        public object CoreData
        {
            get
            {
                lock (this)
                {
                    return coreData;
                }
            }

            set
            {
                lock (this)
                {
                    // This compares object references, so an equal but separately boxed value
                    // still replaces the stored one.
                    if (coreData != value)
                    {
                        coreData = value;
                    }
                }
            }
        }
    }
}
