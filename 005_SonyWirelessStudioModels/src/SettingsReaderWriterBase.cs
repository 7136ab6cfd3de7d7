/*
 * Holds the settings file path and engine that derived readers and writers share, rejecting null
 * for either at construction so subclasses can use FilePath and Engine without further checks.
 */
using System;

namespace Sony.WirelessStudio.Models
{
    internal class SettingsReaderWriterBase
    {
        public SettingsReaderWriterBase(string filePath, IEngine engine)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            FilePath = filePath;
            Engine   = engine;
        }

        protected string  FilePath { get; }
        protected IEngine Engine   { get; }
    }
}
