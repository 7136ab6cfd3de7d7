/*
 * Reads TV channel rows for one location from a database file over OLE DB and turns each row into
 * a TVChannelItem. The public Lookup turns the location into a filtered query, the private Lookup
 * opens a Jet connection to the stored path and collects every row, and CreateTVChannelItem maps
 * fixed column positions onto item properties.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using ModelInterfaces;

    public class TVChannelDatabase : ITVChannelDatabase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TVChannelDatabase"/> class.
        /// </summary>
        public TVChannelDatabase(string databaseFilePath)
        {
            // Only null is rejected here; a path that does not point to a readable file surfaces
            // only when a lookup opens the connection.
            if (databaseFilePath == null)
            {
                throw new ArgumentNullException("databaseFilePath");
            }

            this.DatabaseFilePath = databaseFilePath;
        }

        private string DatabaseFilePath { get; }

        public IEnumerable<TVChannelItem> Lookup(Location location)
        {
            // The enum is cast to byte and written as a number, so a location whose value is 3
            // yields WHERE LOCATION_CODE=3.
            string commandText = string.Format("SELECT * FROM TV_CHANNEL WHERE LOCATION_CODE={0}", (byte)location);
            return this.Lookup(commandText);
        }

        private IEnumerable<TVChannelItem> Lookup(string commandText)
        {
            var list = new List<TVChannelItem>();

            string engine = "Microsoft.Jet.OLEDB.4.0;";
            string connectionString =
                "Provider = " + engine +
                "; Data Source = " + this.DatabaseFilePath +
                "; ";

            using (var connection = new OleDbConnection(connectionString))
            {
                using (var command = new OleDbCommand(commandText, connection))
                {
                    // The connection must be open before ExecuteReader runs.
                    connection.Open();

                    using (OleDbDataReader dataReader = command.ExecuteReader())
                    {
                        // Read advances one row per call; a query with no matching rows returns an
                        // empty list.
                        while (dataReader.Read())
                        {
                            list.Add(CreateTVChannelItem(dataReader));
                        }
                    }
                }
            }

            // All rows are copied into the list before the connection is disposed, so callers
            // enumerate without holding it open.
            return list;
        }

        private static TVChannelItem CreateTVChannelItem(OleDbDataReader dataReader)
        {
            // Columns are read by position, skipping 0 to 2 and 9 to 12; reordering table columns
            // breaks this mapping, and a DBNull or mismatched type makes the typed getter throw.
            var tvIndex = dataReader.GetByte(3);
            var tvChannelName = dataReader.GetString(4);
            var startFrequency = dataReader.GetInt16(5);
            var endFrequency = dataReader.GetInt16(6);
            var width = dataReader.GetInt16(7);
            var selectEnable = dataReader.GetBoolean(8);
            var frequencyOffset = dataReader.GetInt32(13);

            var tvChannelItem = new TVChannelItem
            {
                TVIndex = tvIndex,
                TVChannelName = tvChannelName,
                StartFrequency = startFrequency,
                EndFrequency = endFrequency,
                Width = width,
                SelectEnable = selectEnable,
                FrequencyOffset = frequencyOffset
            };

            return tvChannelItem;
        }
    }
}
