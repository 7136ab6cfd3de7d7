/*
 * Holds a project file's path and format, each read and written under a lock on this instance,
 * with no change notification.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class ProjectFileInfo : IProjectFileInfo
    {
        private string            filePath;
        /// <summary>
        /// Starts at the default ProjectFileFormat value until Format is set.
        /// </summary>
        private ProjectFileFormat format;

        public string FilePath
        {
            get
            {
                lock (this)
                {
                    return filePath;
                }
            }

            set
            {
                lock (this)
                {
                    // Strings compare by value here, so writing an identical path changes nothing;
                    // null is stored like any other value.
                    if (filePath != value)
                    {
                        filePath = value;
                    }
                }
            }
        }

        public ProjectFileFormat Format
        {
            get
            {
                lock (this)
                {
                    return format;
                }
            }

            set
            {
                lock (this)
                {
                    if (format != value)
                    {
                        format = value;
                    }
                }
            }
        }
    }
}
