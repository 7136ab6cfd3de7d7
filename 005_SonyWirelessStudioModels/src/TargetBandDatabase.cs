/*
 * Looks up target band rows for one location in a Jet database file through the Jet OLE DB
 * provider and turns each row into a TargetBandItem. Lookup opens a new connection on every call,
 * runs one filtered SELECT, and maps each row by column position in CreateTargetBandItem; nothing
 * is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    public class TargetBandDatabase : ITargetBandDatabase
    {
        public TargetBandDatabase(string  databaseFilePath)
        {
            if (databaseFilePath == null)
            {
                throw new ArgumentNullException("databaseFilePath");
            }

            DatabaseFilePath = databaseFilePath;
        }

        private string DatabaseFilePath { get; }

        public IEnumerable<ITargetBandItem> Lookup(Location location)
        {
            var targetBandItems = new List<ITargetBandItem>();

            const string provider     = "Microsoft.Jet.OLEDB.4.0;";
            string       databasePath = DatabaseFilePath;
            // The location enum is cast to byte and written into the query text as a number, so a
            // location whose value is 3 yields WHERE LOCATION_CODE=3.
            string       selctQuery   = string.Format("SELECT * FROM TARGET_BAND WHERE LOCATION_CODE={0}", (byte)location);
            
            using (var connection = new OleDbConnection("Provider = " + provider + "; Data Source = " + databasePath + "; "))
            {
                using (var command = new OleDbCommand(selctQuery, connection))
                {
                    connection.Open();

                    using (OleDbDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            targetBandItems.Add(CreateTargetBandItem(dataReader));
                        }
                    }
                }
            }

            // Every row has been read and the connection closed before this return; a location
            // with no matching rows gives an empty list, never null.
            return targetBandItems;
        }

        //-----------------------------------------------------------------------------

        #region static methods

        private static TargetBandItem CreateTargetBandItem(OleDbDataReader dataReader)
        {
            // Columns are read by position, so TARGET_BAND must keep this order and these types:
            // bytes in columns 0 to 3, text in 4, 32-bit integers in 5 to 8; a null cell or a
            // different type makes the typed getter throw.
            return new TargetBandItem() {
                LocationCode  = dataReader.GetByte(0),
                SimukeCode    = dataReader.GetByte(1),
                BandCode      = dataReader.GetByte(2),
                BandIndex     = dataReader.GetByte(3),
                BandNameRange = dataReader.GetString(4),
                StartFreq     = dataReader.GetInt32(5),
                StartGuard    = dataReader.GetInt32(6),
                EndFreq       = dataReader.GetInt32(7),
                EndGuard      = dataReader.GetInt32(8)
            };
        }

        #endregion
    }
}
