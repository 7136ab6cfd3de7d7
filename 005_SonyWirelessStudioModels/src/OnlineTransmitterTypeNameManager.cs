/*
 * Keeps a lookup from transmitter type to display name, filled from a device config file through
 * the engine and read by GetTransmitterName. Load and lookups lock the same instance, so a lookup
 * never sees a half-filled table. Load empties the table first and returns early on any read or
 * size error, which leaves it empty.
 */
using Sony.WirelessStudio.Models.Utilities;
using System.Collections.Generic;
using log4net;
using System;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    internal class OnlineTransmitterTypeNameManager : IOnlineTransmitterTypeNameManager, IOnlineTransmitterTypeNameProvider
    {
        public OnlineTransmitterTypeNameManager(IEngine engine)
        {
            if (engine == null) throw new ArgumentNullException("engine");

            Engine = engine;
            OnlineTransmitterTypeNameInfo = new Dictionary<TransmitterType, string>();
        }

        private IEngine Engine { get; }
        private Dictionary<TransmitterType, string> OnlineTransmitterTypeNameInfo { get; }

        public void Load(string configFileName)
        {
            if (configFileName == null) throw new ArgumentNullException("configFileName");

            lock (this)
            {
                OnlineTransmitterTypeNameInfo.Clear();
                // TRANSMITTER_TYPE_RANGE must equal the number of entries in
                // TRANSMITTER_TYPE_TABLE, or nothing is loaded.
                int transmitterTypeRange = 0;
                if (!Engine.FindDeviceConfigValueAsInt(configFileName, "TRANSMITTER_TYPE_RANGE", ref transmitterTypeRange))
                {
                    Log.ErrorFormat("Read TRANSMITTER_TYPE_RANGE: {0}", configFileName);
                    return;
                }

                string[] transmitterTypeTable = Engine.FindDeviceConfigValueAsStringArray(configFileName, "TRANSMITTER_TYPE_TABLE");
                if (transmitterTypeTable == null)
                {
                    Log.ErrorFormat("Read TRANSMITTER_TYPE_TABLE: {0}", configFileName);
                    return;
                }

                if (transmitterTypeRange != transmitterTypeTable.Length)
                {
                    Log.ErrorFormat("TRANSMITTER_TYPE_RANGE(={0}) != TRANSMITTER_TYPE_TABLE (={1})", transmitterTypeRange, transmitterTypeTable.Length);
                    return;
                }

                for(int i = 0; i < transmitterTypeRange; i++)
                {
                    var transmitterName = transmitterTypeTable[i];
                    // The table position becomes the type value: with three names, entries 0, 1
                    // and 2 map to the types whose numeric values are 0, 1 and 2.
                    var transmitterType = (TransmitterType)((byte)i);
                    OnlineTransmitterTypeNameInfo.Add(transmitterType, transmitterName);
                }
            }
        }

        public string GetTransmitterName(TransmitterType transmitterType)
        {
            lock (this)
            {
                if (!OnlineTransmitterTypeNameInfo.ContainsKey(transmitterType))
                {
                    // Unrecognized types get the name stored for TransmitterType.Unknown. If that
                    // entry is absent, for instance after a failed Load, the indexer throws
                    // KeyNotFoundException.
                    return OnlineTransmitterTypeNameInfo[TransmitterType.Unknown];
                }

                return OnlineTransmitterTypeNameInfo[transmitterType];
            }
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
