/*
 * Holds the default directories for opening files and for writing output, each read and written
 * under a lock on the instance; setting a value only stores it and raises no notification.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartAnalyzerConfiguration : IRFChartAnalyzerConfiguration
    {
        public RFChartAnalyzerConfiguration()
        {
        }

        private string defaultOpenDirectory;
        public string DefaultOpenDirectory
        {
            get
            {
                lock (this)
                {
                    return this.defaultOpenDirectory;
                }
            }
            set
            {
                lock (this)
                {
                    // Assigning an equal string is skipped; string inequality compares contents,
                    // and null differs from any non-null value.
                    if (this.defaultOpenDirectory != value)
                    {
                        this.defaultOpenDirectory = value;
                    }
                }
            }
        }

        private string defaultOutputDirectory;
        public string DefaultOutputDirectory
        {
            get
            {
                lock (this)
                {
                    return this.defaultOutputDirectory;
                }
            }
            set
            {
                lock (this)
                {
                    if (this.defaultOutputDirectory != value)
                    {
                        this.defaultOutputDirectory = value;
                    }
                }
            }
        }
    }
}
