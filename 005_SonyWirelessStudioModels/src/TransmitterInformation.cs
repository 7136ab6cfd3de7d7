/*
 * Holds a transmitter's capability data: an RF power table, an LCF table and several single-byte
 * settings. The constructor copies both arrays, so later changes to the caller's arrays do not
 * reach the instance. Equality is by value, comparing arrays element by element, and EqualsEx can
 * skip PhantomTable. FactoryPreset is one shared fallback instance; Empty builds an all-zero
 * instance on each read.
 */
using System;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
    // 基本情報
    internal class TransmitterInformation : ITransmitterInformation
    {
        internal TransmitterInformation(ushort[] rfPowerTable, byte inputLevelTable, byte attStep, byte attMax, byte attMin, byte[] lcfTable, byte phantomTable)
        {
            if (rfPowerTable == null) throw new ArgumentNullException("rfPowerTable");
            if (lcfTable == null) throw new ArgumentNullException("lcfTable");

            RFPowerTable = new ushort[rfPowerTable.Length];
            rfPowerTable.CopyTo(RFPowerTable, 0);

            InputLevelTable = inputLevelTable;
            AttStep = attStep;
            AttMax = attMax;
            AttMin = attMin;

            LcfTable = new byte[lcfTable.Length];
            lcfTable.CopyTo(LcfTable, 0);

            PhantomTable = phantomTable;
        }

        public ushort[] RFPowerTable { get; }
        public byte InputLevelTable { get; }
        public byte AttStep { get; }
        public byte AttMax { get; }
        public byte AttMin { get; }
        public byte[] LcfTable { get; }
        public byte PhantomTable { get; }

        public override string ToString()
        {
            // string.Format writes the arrays as their type names, such as System.UInt16[], not as
            // their elements.
            return string.Format("RFPowerTable={0}, InputLevelTable={1}, AttStep={2}, AttMax={3}, AttMin={4}, LcfTable={5}, PhantomTable={6}",
                RFPowerTable,
                InputLevelTable,
                AttStep,
                AttMax,
                AttMin,
                LcfTable,
                PhantomTable);
        }

        public override bool Equals(object obj)
        {
            // Null or any other type gives false; otherwise every field, PhantomTable included,
            // must match.
            return obj is TransmitterInformation && EqualsEx((TransmitterInformation)obj, isIgnoredPhantomTable: false);
        }

        /// <summary>
        /// With isIgnoredPhantomTable true, two instances that differ only in PhantomTable compare
        /// equal. GetHashCode still includes PhantomTable, so such pairs may hash differently.
        /// </summary>
        public bool EqualsEx(TransmitterInformation obj, bool isIgnoredPhantomTable)
        {
            return
                RFPowerTable.SequenceEqual(obj.RFPowerTable) &&
                InputLevelTable == obj.InputLevelTable &&
                AttStep == obj.AttStep &&
                AttMax == obj.AttMax &&
                AttMin == obj.AttMin &&
                LcfTable.SequenceEqual(obj.LcfTable) &&
                (isIgnoredPhantomTable || PhantomTable == obj.PhantomTable);
        }

        /// <summary>
        /// For example, an RFPowerTable of {1, 2} folds to 17*31+1 = 528, then 528*31+2 = 16370;
        /// unchecked lets longer tables wrap around instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            // The array hashes are computed from the array contents, as Equals compares array
            // contents, so equal instances hash alike.
            return Tuple.Create(
                RFPowerTable.Aggregate(17, (h, v) => unchecked(h * 31 + v)),
                InputLevelTable,
                AttStep,
                AttMax,
                AttMin,
                LcfTable.Aggregate(17, (h, v) => unchecked(h * 31 + v)),
                PhantomTable)
            .GetHashCode();
        }

        /// <summary>
        /// One shared instance with InputLevelTable 3 and everything else zero or empty. A channel
        /// is given it when the engine returns no transmitter information.
        /// </summary>
        internal static readonly TransmitterInformation FactoryPreset =
            new TransmitterInformation(new ushort[0] { }, (byte)3, (byte)0, (byte)0, (byte)0, new byte[0] { }, (byte)0);

        /// <summary>
        /// Builds a new all-zero instance with empty tables on every read, so callers never share
        /// it.
        /// </summary>
        internal static TransmitterInformation Empty
        {
            get { return new TransmitterInformation(new ushort[0] { }, (byte)0, (byte)0, (byte)0, (byte)0, new byte[0] { }, (byte)0); }
        }
    }
}
