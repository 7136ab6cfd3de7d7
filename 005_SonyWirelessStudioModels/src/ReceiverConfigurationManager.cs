/*
 * Scans a directory for *.dwr device configuration files. For each file whose TYPE_NAME,
 * MODEL_CODE and SUB_FLAG are all usable through the engine, it records a ReceiverConfiguration.
 * Load fills the list and RequestAllConfigurations hands out an array copy of it. Both lock on the
 * instance, so a request made during Load waits until the scan finishes.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    public class ReceiverConfigurationManager : IReceiverConfigurationProvider
    {
        /// <summary>
        /// Resolves the engine from the static ServiceLocator, so ServiceLocator.Instance must
        /// already be assigned and able to supply an IEngine.
        /// </summary>
        public ReceiverConfigurationManager()
            : this(ServiceLocator.GetInstance<IEngine>())
        {
        }

        public ReceiverConfigurationManager(IEngine engine)
        {
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            Engine = engine;

            ReceiverConfigurations = new List<IReceiverConfiguration>();
        }

        private IEngine Engine { get; }

        private List<IReceiverConfiguration> ReceiverConfigurations { get; }

        public void Load(string deviceConfigDirectory)
        {
            lock (this)
            {
                // Only the file name, not the full path, is passed to the engine. Load appends
                // without clearing the list, so calling it twice adds the same configurations
                // again.
                foreach (var path in Directory.EnumerateFiles(deviceConfigDirectory, "*.dwr"))
                {
                    var file = Path.GetFileName(path);

                    var name = Engine.FindDeviceConfigValueAsString(file, "TYPE_NAME");
                    // A null name means the engine found no TYPE_NAME, and the file is skipped
                    // silently; only the empty-name case below is logged.
                    if (name == null)
                    {
                        continue;
                    }

                    if (name.Length == 0)
                    {
                        Log.DebugFormat("TYPE_NAME is empty: {0}", file);
                        continue;
                    }

                    var deviceModel = ReadDeviceModel(file);
                    if (deviceModel == DeviceModel.Unknown)
                    {
                        continue;
                    }

                    var subFlag = false;
                    // A file with no readable SUB_FLAG is skipped entirely rather than given a
                    // default of false.
                    if (ReadSubFlag(file, ref subFlag) == false)
                    {
                        continue;
                    }

                    ReceiverConfigurations.Add(new ReceiverConfiguration(deviceModel, name, subFlag));
                }
            }
        }

        private DeviceModel ReadDeviceModel(string fileName)
        {
            var value = 0;
            if (Engine.FindDeviceConfigValueAsInt(fileName, "MODEL_CODE", ref value) == false)
            {
                return DeviceModel.Unknown;
            }

            // The int is narrowed to byte before the IsDefined check. For example, 258 becomes 2
            // and is checked as 2.
            if (Enum.IsDefined(typeof(DeviceModel), (byte) value) == false)
            {
                Log.ErrorFormat("Undefined DeviceModel: {0}", fileName);
                return DeviceModel.Unknown;
            }

            var deviceModel = (DeviceModel) (byte) value;
            if (deviceModel.IsForDWR() == false)
            {
                Log.ErrorFormat("DeviceModel is not for DWR: {0}", fileName);
                return DeviceModel.Unknown;
            }

            return deviceModel;
        }

        private bool ReadSubFlag(string fileName, ref bool subFlag)
        {
            var value = 0;
            if (Engine.FindDeviceConfigValueAsInt(fileName, "SUB_FLAG", ref value) == false)
            {
                return false;
            }

            // Only exactly 1 counts as true; 0, 2 or any other value gives false.
            subFlag = value == 1;

            return true;
        }

        #region IReceiverConfigurationProvider

        IReceiverConfiguration[] IReceiverConfigurationProvider.RequestAllConfigurations()
        {
            lock (this)
            {
                return ReceiverConfigurations.ToArray();
            }
        }

        #endregion

        #region Logging

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
