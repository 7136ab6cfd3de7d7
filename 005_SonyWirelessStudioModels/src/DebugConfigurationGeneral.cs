/*
 * Loads an INI file into a typed General section and exposes its two values read-only. Parsing
 * happens once, in the constructor, and only if the file exists. Otherwise the section keeps the
 * values it had when created.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;
    using Toolkit;
    internal class DebugConfigurationGeneral : IDebugConfigurationGeneral
    {
        internal class General : IniSectionBase
        {
            public int AllowsMultiProcesses { get; set; }

            public string LogDirectory { get; set; }
        }

        public DebugConfigurationGeneral(string iniFilePath)
        {
            Data = new General();
            if (System.IO.File.Exists(iniFilePath))
            {
                Data.ParseIniFile(iniFilePath);
            }
        }

        private General Data { get; }

        public bool AllowsMultiProcesses
        {
            // Only the stored integer 1 counts as true, so 0, 2 or -1 all read as false.
            get { return Data.AllowsMultiProcesses == 1; }
        }

        public string LogDirectory
        {
            get
            {
                return Data.LogDirectory;
            }
        }
    }
}
