/*
 * Loads transmitter configurations from .dwt files and answers lookups by transmitter type and
 * band. Load reads tags from each file through the engine, maps TYPE_NAME to a TransmitterType,
 * takes a number from the file name and appends an entry to a list shared by the lookups. Request
 * filters that list by type and, when several entries match, picks one by MaximumRFPower.
 * RequestAllTransmitterTypesAndNames lists each type once. All three take the instance lock, and
 * Load only adds, so calling it twice keeps the earlier entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using log4net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    public class TransmitterConfigurationManager : ITransmitterConfigurationProvider
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public TransmitterConfigurationManager(IEngine engine)
        {
            if (engine == null) { throw new ArgumentNullException(nameof(engine)); }

            Engine = engine;

            ConfigInfos = new List<TransmitterConfigurationInfo>();
        }

        private IEngine Engine { get; }

        private List<TransmitterConfigurationInfo> ConfigInfos { get; }

        ITransmitterConfiguration ITransmitterConfigurationProvider.Request(TransmitterType transmitterType, BandCode band)
        {
            lock (this)
            {
                // Keeps every entry of the requested type in load order; the band plays no part in
                // this filter.
                var configInfos = ConfigInfos.FindAll(
                    (TransmitterConfigurationInfo configInfo) =>
                    {
                        if (configInfo.TransmitterType != transmitterType) { return false; }

                        return true;
                    }
                );

                if (configInfos.Count == 0) { return null; }
                // A single match is returned whatever its number; only several matches go through
                // the power choice below.
                if (configInfos.Count == 1) { return configInfos[0].Content; }

                // The number sought is 10 for band F1G5. On other bands it is 25 for Dwb03r,
                // Dwb30, DWM30 and Dwp30, and 50 for every other type. For example, two Dwb30
                // entries numbered 10 and 25, requested for a band other than F1G5, give the entry
                // numbered 25.
                int maxRFPower = 10;

                // 2つ以上ある場合は、DWM-03N,DWT-P01N,DWT-B03R,DWT-B30の最大出力10mW/25mW/50mWでの情報の取得を試みて、ヒットしたら、それを結果とする
                if (band != BandCode.F1G5)
                {
                    if (transmitterType == TransmitterType.Dwb03r || transmitterType == TransmitterType.Dwb30 || transmitterType == TransmitterType.DWM30 || transmitterType == TransmitterType.Dwp30)
                    {
                        maxRFPower = 25;
                    }
                    else
                    {
                        maxRFPower = 50;
                    }
                }

                // Find returns the first match in load order. When no entry has the sought number,
                // the result is null, just as when no entry matches the type at all.
                var configInfo = configInfos.Find(x => x.MaximumRFPower == maxRFPower);

                return configInfo?.Content;
            }
        }

        IEnumerable<Tuple<TransmitterType, string>> ITransmitterConfigurationProvider.RequestAllTransmitterTypesAndNames()
        {
            lock (this)
            {
                var list = new List<Tuple<TransmitterType, string>>();

                foreach (var configInfo in ConfigInfos)
                {
                    // The first loaded entry of each type supplies its name, and later entries of
                    // that type are skipped. The list therefore holds one tuple per type, in
                    // first-load order.
                    if (list.Exists(x => x.Item1 == configInfo.TransmitterType))
                    {
                        continue;
                    }

                    list.Add(
                        new Tuple<TransmitterType, string>(configInfo.TransmitterType, configInfo.Content.TypeName)
                    );
                }

                return list;
            }
        }

        public void Load(string deviceConfigDirectory)
        {
            lock (this)
            {
                // Only files with the .dwt extension directly in this directory are read, and the
                // engine is queried by bare file name rather than full path.
                var fileInfoEnumerable = Directory.EnumerateFiles(deviceConfigDirectory, "*.dwt");

                foreach (var path in fileInfoEnumerable)
                {
                    var fileName = Path.GetFileName(path);
                    var typeName = Engine.FindDeviceConfigValueAsString(fileName, "TYPE_NAME");

                    // A file without a TYPE_NAME tag is skipped without logging, while an empty or
                    // unrecognised name is skipped with a debug log.
                    if (typeName == null) { continue; }

                    if (typeName.Length == 0)
                    {
                        Log.DebugFormat("TYPE_NAME is empty: {0}", fileName);
                        continue;
                    }

                    var transmitterType = TransmitterTypeForName(typeName);
                    if (transmitterType == TransmitterType.Unknown)
                    {
                        Log.DebugFormat("Unknown transmitter type: File={0}, TypeName={1}", fileName, typeName);
                        continue;
                    }

                    // DWM-03N,DWT-P01N,DWT-B03R,DWT-B30 のみ最終数字で複数のデータがあるので．．．
                    int number = int.Parse(Path.GetFileNameWithoutExtension(path).Split('_')[1]);

                    var configuration = LoadTransmitterConfiguration(fileName);

                    // The number parsed from the file name becomes MaximumRFPower; for example,
                    // the base name A_25 gives 25. A name without a second underscore-separated
                    // part, or with a non-numeric one, throws before this point and ends Load.
                    // Entries added for earlier files stay in the list.
                    ConfigInfos.Add(new TransmitterConfigurationInfo(transmitterType, number, configuration));
                }
            }
        }

        private ITransmitterConfiguration LoadTransmitterConfiguration(string fileName)
        {
            // TYPE_NAME is read again here, and its absence throws instead of being skipped as in
            // Load.
            string typeName = Engine.FindDeviceConfigValueAsString(fileName, "TYPE_NAME");

            if (typeName == null)
            {
                throw new InvalidFileException(fileName, "Failed to load tag: TYPE_NAME");
            }

            var transmitterInfo = LoadTransmitterInformation(fileName);

            return new TransmitterConfiguration(typeName, transmitterInfo);
        }

        private ITransmitterInformation LoadTransmitterInformation(string fileName)
        {
            // Every tag is mandatory. The first missing tag throws InvalidFileException naming the
            // file and tag, and no partial information is returned.
            var rfPowerTable = Engine.FindDeviceConfigValueAsIntArrray(fileName, "RF_POWER_TABLE");
            if (rfPowerTable == null)
            {
                throw new InvalidFileException(fileName, "Failed to load tag: RF_POWER_TABLE");
            }

            int inputLevelTable = 0;
            if (Engine.FindDeviceConfigValueAsInt(fileName, "INPUT_LEVEL_TABLE", ref inputLevelTable) == false)
            {
                throw new InvalidFileException(fileName, "Failed to load tag: INPUT_LEVEL_TABLE");
            }

            int attStep = 0;
            if (Engine.FindDeviceConfigValueAsInt(fileName, "ATT_STEP", ref attStep) == false)
            {
                throw new InvalidFileException(fileName, "Failed to load tag: ATT_STEP");
            }

            int attMax = 0;
            if (Engine.FindDeviceConfigValueAsInt(fileName, "ATT_MAX", ref attMax) == false)
            {
                throw new InvalidFileException(fileName, "Failed to load tag: ATT_MAX");
            }

            int attMin = 0;
            if (Engine.FindDeviceConfigValueAsInt(fileName, "ATT_MIN", ref attMin) == false)
            {
                throw new InvalidFileException(fileName, "Failed to load tag: ATT_MIN");
            }

            var lcfTable = Engine.FindDeviceConfigValueAsIntArrray(fileName, "LCF_TABLE");
            if (lcfTable == null)
            {
                throw new InvalidFileException(fileName, "Failed to load tag: LCF_TABLE");
            }

            int phantomTable = 0;
            if (Engine.FindDeviceConfigValueAsInt(fileName, "PHANTOM_TABLE", ref phantomTable) == false)
            {
                throw new InvalidFileException(fileName, "Failed to load tag: PHANTOM_TABLE");
            }

            // Values read as int are narrowed by casts: the power table to UInt16 and the rest to
            // byte. In the default unchecked context, 300 therefore becomes 44 as a byte.
            return new TransmitterInformation(
                Array.ConvertAll(rfPowerTable, x => (UInt16)x),
                (byte)inputLevelTable,
                (byte)attStep,
                (byte)attMax,
                (byte)attMin,
                Array.ConvertAll(lcfTable, x => (byte)x),
                (byte)phantomTable
            );
        }

        /// <summary>
        /// Maps exact, case-sensitive type names to TransmitterType. Any other string, including a
        /// different case or spacing, gives Unknown, which Load skips.
        /// </summary>
        private static TransmitterType TransmitterTypeForName(string transmitterTypeName)
        {
            switch (transmitterTypeName)
            {
                case "DWT-B01"  : return TransmitterType.Dwtb01;
                case "DWT-P01"  : return TransmitterType.Dwtp01;
                case "DWT-B01E" : return TransmitterType.Dwtb01e;
                case "DWT-P01E" : return TransmitterType.Dwtp01e;
                case "DWM-01"   : return TransmitterType.Dwm01;
                case "DWM-02"   : return TransmitterType.Dwm02;
                case "DWT-B01N" : return TransmitterType.Dwtb01N;
                case "DWM-02N"  : return TransmitterType.Dwm02N;
                case "DWM-03N"  : return TransmitterType.Dwm03N;
                case "DWM-30"   : return TransmitterType.DWM30;
                case "DWT-P01N" : return TransmitterType.Dwtp01N;
                case "DWT-B03R" : return TransmitterType.Dwb03r;
                case "DWT-B30"  : return TransmitterType.Dwb30;
                case "DWT-P30"  : return TransmitterType.Dwp30;
                default         : return TransmitterType.Unknown;
            }
        }
    }
}
