/*
 * Builds the model graph with a real ModelManager over a temp directory holding a copy of the INI.
 * It then swaps the five database registrations in the manager's SimpleIoc container for this
 * object. This object answers each lookup from the Formats rows and a few literal items. The swap
 * happens before the engine and the providers are resolved and initialized, so those resolved
 * afterwards get this object as their database. Dispose uninitializes the engine and deletes the
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.Ioc;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;

namespace Sony.WirelessStudio.Tests.ModelsChannelPlan
{
    /// <summary>
    /// The models as ModelManager joins them, over the engine stand-in, with the five Jet databases (which
    /// can't be read under Mono) replaced in its registry by the in-memory tables below. Region Japan; band A
    /// of region 1 has the preset groups DO (CPA group 1), DO2 (2), WA (3) and NA (4); DO channel 4 also
    /// belongs to region 2; TV channel 20 spans 476-482 MHz.
    /// </summary>
    internal sealed class ChannelPlanWorld : IDisposable, ITargetBandDatabase, ITVChannelDatabase, ICPAFormatDatabase, IScanParameterDatabase, IChannelPlanDatabase
    {
        public const byte BandA = (byte)BandCode.A;

        public ChannelPlanWorld()
        {
            // A GUID-named directory per world keeps separate worlds from sharing files.
            Directory = Path.Combine(Path.GetTempPath(), "chplan-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);
            var ini = Path.Combine(Directory, "DWL_NC.ini");
            // The manager gets a copy of the INI inside the world's directory, which Dispose
            // removes with everything else in it.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DWL_NC.ini"), ini);
            Manager = new ModelManager("1.00", ini, Directory, Directory, Directory);

            // The container sits behind a non-public SimpleIoc property of the service locator, so
            // reflection is needed to reach it.
            var ioc = (SimpleIoc)Manager.ServiceLocator.GetType()
                .GetProperty("SimpleIoc", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager.ServiceLocator);
            Replace<ITargetBandDatabase>(ioc);
            Replace<ITVChannelDatabase>(ioc);
            Replace<ICPAFormatDatabase>(ioc);
            Replace<IScanParameterDatabase>(ioc);
            Replace<IChannelPlanDatabase>(ioc);

            Engine = Get<IEngine>();
            Engine.Initialize(Location.Japan, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceConfig"));
            Get<IChannelPlanDataManager>().Initialize();
            Get<ICPAFormatDataProvider>().Initialize();
            Cpa = Get<Sony.WirelessStudio.ModelInterfaces.ICPADataManager>();
        }

        public void Dispose()
        {
            Engine.Uninitialize();
            System.IO.Directory.Delete(Directory, true);
        }

        public string Directory { get; }

        public ModelManager Manager { get; }

        public IEngine Engine { get; }

        public Sony.WirelessStudio.ModelInterfaces.ICPADataManager Cpa { get; }

        public T Get<T>() where T : class => Manager.ServiceLocator.GetInstance<T>();

        private void Replace<T>(SimpleIoc ioc) where T : class
        {
            // Unregistering first clears the existing factory so the new one takes its place. The
            // cast to T holds because this class implements all five interfaces.
            ioc.Unregister<T>();
            ioc.Register<T>(() => this as T);
        }

        /// <summary>Target band of band A, region 1, as the adviser's first step makes it.</summary>
        public static TargetBand TargetBandA => new TargetBand { LocationCode = 1, SimukeCode = 1, BandCode = BandA, BandIndex = 0 };

        /// <summary>
        /// Frequencies are MHz floats. The second 473.5 row (region 2) is what gives DO channel 4
        /// two band-block contexts, and CPAGroupIndex sets the preset group kinds the plan types
        /// choose among.
        /// </summary>
        public List<CPAFormatItem> Formats { get; } = new List<CPAFormatItem>
        {
            Format(1, 1, 1, "DO", 1, 470.500f), Format(1, 1, 1, "DO", 2, 471.500f), Format(1, 1, 1, "DO", 3, 476.250f),
            Format(1, 1, 1, "DO", 4, 473.500f), Format(1, 1, 1, "DO", 5, 475.750f), Format(2, 1, 1, "DO", 4, 473.500f),
            Format(1, 2, 2, "DO2", 1, 470.750f), Format(1, 2, 2, "DO2", 2, 472.000f),
            Format(1, 3, 3, "WA", 1, 473.000f), Format(1, 4, 4, "NA", 1, 474.000f),
        };

        /// <summary>
        /// simuke serves as code, index and name suffix, so each region gets its own band block;
        /// every row has location 1, receiver type 0 and is enabled.
        /// </summary>
        private static CPAFormatItem Format(byte simuke, int cpaGroup, int group, string memo, int channel, float frequency)
        {
            return new CPAFormatItem
            {
                LocationCode = 1, ReceiverType = 0, SimukeName = "J" + simuke, SimukeCode = simuke, SimukeIndex = simuke,
                BandBlockName = "B" + simuke, BandBlockCode = simuke, BandBlockIndex = simuke, BandName = "A", BandCode = BandA, BandIndex = 0,
                GroupName = "GP" + group, GroupIndex = group, CPAGroupIndex = cpaGroup, GroupMemo = memo,
                ChannelName = channel.ToString(), ChannelIndex = channel, Frequency = frequency, Enabled = 1,
            };
        }

        IEnumerable<ITargetBandItem> ITargetBandDatabase.Lookup(Location location)
        {
            // StartFreq and EndFreq are in kHz here (470000–480000), while the TV channel bounds
            // below are in MHz.
            return new ITargetBandItem[] { new TargetBandItem { LocationCode = 1, SimukeCode = 1, BandCode = BandA, BandIndex = 0, BandNameRange = "A 470-480", StartFreq = 470000, EndFreq = 480000 } };
        }

        IEnumerable<TVChannelItem> ITVChannelDatabase.Lookup(Location location)
        {
            // The width of 6 matches the span 476–482 MHz.
            return new[] { new TVChannelItem { TVIndex = 20, TVChannelName = "20", StartFrequency = 476, EndFrequency = 482, Width = 6, SelectEnable = true } };
        }

        public IEnumerable<ICPAFormatItem> LookupByBandCode(Location location, byte bandCode) => Formats.Where(f => f.BandCode == bandCode);

        public IEnumerable<ICPAFormatItem> LookupBySimukeCode(Location location, byte simukeCode) => Formats.Where(f => f.SimukeCode == simukeCode);

        /// <summary>Scans of group 1, channels 1-5, then group 2, channels 1-2, for each receiver model of region 1.</summary>
        IEnumerable<IScanParameterItem> IScanParameterDatabase.Lookup(Location location)
        {
            // One row per receiver type and group. EndCH is 5 for group 1 and 2 for group 2,
            // matching the DO and DO2 channel counts, and ScanIndex is the group number counted
            // from zero.
            return Enum.GetValues(typeof(ChannelPlanReceiverType)).Cast<ChannelPlanReceiverType>().SelectMany(type => new byte[] { 1, 2 }.Select(gp => (IScanParameterItem)new ScanParameterItem
            {
                LocationCode = Location.Japan, ReceiverType = type, SimukeCode = (DestinationCode)1, BandBlockCode = (BandBlockCode)1,
                BandCode = BandCode.A, ScanIndex = (byte)(gp - 1), GroupIndex = gp, Interval = 125, StartCH = 1, EndCH = gp == 1 ? 5 : 2, BandName = "A", GroupName = "GP" + gp,
            }));
        }

        public IEnumerable<IChannelPlanItem> Lookup(string commandText) => throw new NotSupportedException();

        /// <summary>The rows of CHP_format (every receiver type) made from the CPA format rows of groups 1 and 2.</summary>
        public void Execute(string commandText, Action<IDataRecord> action)
        {
            // The columns are unnamed, so a consumer must read fields by position; the 20 types
            // line up with the 20 values each row adds below.
            var table = new DataTable();
            foreach (var type in new[] { typeof(byte), typeof(byte), typeof(string), typeof(byte), typeof(byte), typeof(string), typeof(byte), typeof(byte),
                                         typeof(string), typeof(byte), typeof(byte), typeof(string), typeof(int), typeof(string), typeof(string), typeof(int),
                                         typeof(float), typeof(byte), typeof(byte), typeof(byte) })
            {
                table.Columns.Add(null, type);
            }
            // Each CPA row of groups 1 and 2 is repeated once per receiver type, with that type in
            // place of the row's 0; the last three columns take the fixed values 1, 0, 0.
            foreach (ChannelPlanReceiverType type in Enum.GetValues(typeof(ChannelPlanReceiverType)))
            {
                // Groups 3 and 4 (WA and NA) are left out of this table.
                foreach (var f in Formats.Where(f => f.CPAGroupIndex <= 2))
                {
                    table.Rows.Add(f.LocationCode, (byte)type, f.SimukeName, f.SimukeCode, f.SimukeIndex, f.BandBlockName, f.BandBlockCode, f.BandBlockIndex,
                                   f.BandName, f.BandCode, f.BandIndex, f.GroupName, f.GroupIndex, f.GroupMemo, f.ChannelName, f.ChannelIndex,
                                   f.Frequency, (byte)1, (byte)0, (byte)0);
                }
            }
            // The reader itself is passed as the IDataRecord, so action must copy what it needs
            // before the next Read moves on.
            using (var reader = table.CreateDataReader())
            {
                while (reader.Read())
                {
                    action(reader);
                }
            }
        }
    }
}
