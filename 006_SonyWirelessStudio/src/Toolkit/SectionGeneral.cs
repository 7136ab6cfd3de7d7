/*
 * Holds five integer values as plain read-write properties, with no validation or logic, each
 * defaulting to zero until set.
 */
namespace Sony.WirelessStudio.Toolkit
{
    public class SectionGeneral
    {
        public int Location
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing in this class links this value to StartupEXE; any relationship must be kept by
        /// callers.
        /// </summary>
        public int FlgStartupEXE
        {
            get;
            set;
        }

        public int StartupEXE
        {
            get;
            set;
        }

        public int FlgStartupDWL
        {
            get;
            set;
        }

        public int StartupDWL
        {
            get;
            set;
        }
    }
}
