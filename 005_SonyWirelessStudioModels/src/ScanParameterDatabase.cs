/*
 * Reads the scan parameter rows for one location from a database file through OLE DB and maps each
 * row into a ScanParameterItem. Every Lookup opens its own connection and disposes of it before
 * returning, so no connection is held between calls.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace Sony.WirelessStudio.Models
{
    public class ScanParameterDatabase : IScanParameterDatabase
    {
        public ScanParameterDatabase(string databaseFilePath)
        {
            if (databaseFilePath == null)
            {
                throw new ArgumentNullException("databaseFilePath");
            }

            DatabaseFilePath = databaseFilePath;
        }

        private string DatabaseFilePath { get; }

        /// <summary>
        /// Returns a fully built list. A location with no matching rows gives an empty list, while
        /// connection or query failures propagate as exceptions.
        /// </summary>
        public IEnumerable<IScanParameterItem> Lookup(Location location)
        {
            var result = new List<IScanParameterItem>();

            const string provider = "Microsoft.Jet.OLEDB.4.0;";

            // The location enum is cast to byte, so LOCATION_CODE is compared against its numeric
            // code.
            var query = string.Format("SELECT * FROM SCAN_PARAMETER WHERE LOCATION_CODE={0}", (byte) location);

            using (var connection = new OleDbConnection("Provider = " + provider + "; Data Source = " + DatabaseFilePath + "; "))
            {
                using (var command = new OleDbCommand(query, connection))
                {
                    connection.Open();

                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            result.Add(CreateScanParameterItem(dataReader));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads columns by position, so it depends on the table's column order: columns 0 to 6 as
        /// bytes, 7 to 9 as 16-bit integers, and 10 and 11 as strings. Interval is narrowed from
        /// Int16 to byte, so a stored 300 becomes 44.
        /// </summary>
        private static ScanParameterItem CreateScanParameterItem(OleDbDataReader dataReader)
        {
            return new ScanParameterItem()
            {
                LocationCode = (Location) dataReader.GetByte(0),
                ReceiverType = (ChannelPlanReceiverType) dataReader.GetByte(1),
                SimukeCode = (DestinationCode) dataReader.GetByte(2),
                BandBlockCode = (BandBlockCode) dataReader.GetByte(3),
                BandCode = (BandCode) dataReader.GetByte(4),
                ScanIndex = dataReader.GetByte(5),
                GroupIndex = dataReader.GetByte(6),
                Interval = (byte) dataReader.GetInt16(7),
                StartCH = dataReader.GetInt16(8),
                EndCH = dataReader.GetInt16(9),
                BandName = dataReader.GetString(10),
                GroupName = dataReader.GetString(11),
            };
        }
    }

    /// <summary>
    /// A mutable value type holding one row. Copies made by assignment are independent, so setting
    /// a property on a copy leaves the original unchanged.
    /// </summary>
    public struct ScanParameterItem : IScanParameterItem
    {
        public Location LocationCode { get; set; }

        public ChannelPlanReceiverType ReceiverType { get; set; }

        public DestinationCode SimukeCode { get; set; }

        public BandBlockCode BandBlockCode { get; set; }

        public BandCode BandCode { get; set; }

        public byte ScanIndex { get; set; }

        public byte GroupIndex { get; set; }

        public byte Interval { get; set; }

        public int StartCH { get; set; }

        public int EndCH { get; set; }

        public string BandName { get; set; }

        public string GroupName { get; set; }
    }
}
