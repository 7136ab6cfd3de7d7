/*
 * Reads channel plan rows from a Jet OLE DB database file and turns each row into a read-only
 * ChannelPlanItem. Both public query methods take raw command text and open a new connection for
 * every call. They read all rows through a forward-only reader and close everything before
 * returning, and calls on one instance are serialized by locking the instance. Lookup maps each
 * row by fixed column position and rejects any code byte that its enum does not define, while
 * Execute hands each raw record to a caller callback instead. The file path is fixed at
 * construction and is only warned about when missing.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
	public class ChannelPlanDatabase : IChannelPlanDatabase
	{
		public ChannelPlanDatabase(string databaseFilePath)
		{
			if (databaseFilePath == null)
			{
				throw new ArgumentNullException("databaseFilePath");
			}
			// A missing file is only logged, so construction still succeeds and the failure shows
			// up when Lookup or Execute opens the connection.
			if (!File.Exists(databaseFilePath))
			{
				Log.WarnFormat("Database file does not exist. {0}", databaseFilePath);
			}
			DatabaseFilePath = databaseFilePath;
		}

		private string DatabaseFilePath { get; }

		public IEnumerable<IChannelPlanItem> Lookup(string commandText)
		{
			// Locking the instance means two threads sharing one database object never run
			// commands at the same time; each call still gets its own connection, so only the path
			// is shared between calls.
			lock (this)
			{
				// Rows are collected into a list that is returned after the connection is closed,
				// so callers never enumerate a live reader; a query with no rows gives an empty
				// list.
				List<IChannelPlanItem> returnList = new List<IChannelPlanItem>();
				string providerText = "Microsoft.Jet.OLEDB.4.0;";
				using (OleDbConnection databaseOpener = new OleDbConnection(
					"Provider = " + providerText + "; " +
					"Data Source = " + DatabaseFilePath + "; "))
				{
					using (OleDbCommand dbCommand = new OleDbCommand(commandText, databaseOpener))
					{
						// The using blocks close the connection even if mapping a row throws, and
						// in that case the rows read so far are discarded along with the list.
						databaseOpener.Open();

						using (OleDbDataReader dataReader = dbCommand.ExecuteReader())
						{
							while (dataReader.Read() == true)
							{
								returnList.Add(CreateChannelPlanItem(dataReader));
							}
						}
					}
				}

				return returnList;
			}
		}

		/// <summary>
		/// Runs the command and calls action once per row in reader order; the record passed is the
		/// reader itself, so action must copy any values it needs before returning, because the
		/// reader moves on to the next row and is disposed afterwards.
		/// </summary>
		public void Execute(string commandText, Action<IDataRecord> action)
		{
			lock (this)
			{
				string providerText = "Microsoft.Jet.OLEDB.4.0;";
				using (OleDbConnection databaseOpener = new OleDbConnection(
					"Provider = " + providerText + "; " +
					"Data Source = " + DatabaseFilePath + "; "))
				{
					using (OleDbCommand dbCommand = new OleDbCommand(commandText, databaseOpener))
					{
						databaseOpener.Open();

						using (OleDbDataReader dataReader = dbCommand.ExecuteReader())
						{
							while (dataReader.Read() == true)
							{
								action(dataReader);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Builds one item from the reader's current row using the Ordinal constants; each coded
		/// column is read as a byte, cast to its enum and checked with Enum.IsDefined, so an
		/// undefined code throws InvalidChannelPlanDatabaseException and aborts the whole Lookup.
		/// </summary>
		private IChannelPlanItem CreateChannelPlanItem(OleDbDataReader dataReader)
		{
			Location location = (Location)dataReader.GetByte(OrdinalLocationCode);
			if (!Enum.IsDefined(typeof(Location), location))
			{
				throw new InvalidChannelPlanDatabaseException("Invalid location code.");
			}

			ChannelPlanReceiverType receiverType = (ChannelPlanReceiverType)dataReader.GetByte(OrdinalReceiverType);
			if (!Enum.IsDefined(typeof(ChannelPlanReceiverType), receiverType))
			{
				throw new InvalidChannelPlanDatabaseException("Invalid receiver type.");
			}

			string simukeName = dataReader.GetString(OrdinalSimukeName);
			DestinationCode simukeCode = (DestinationCode)dataReader.GetByte(OrdinalSimukeCode);
			if (!Enum.IsDefined(typeof(DestinationCode), simukeCode))
			{
				throw new InvalidChannelPlanDatabaseException("Invalid simuke code.");
			}

			byte simukeIndex = dataReader.GetByte(OrdinalSimukeIndex);

			string bandBlockName = dataReader.GetString(OrdinalBandBlockName);
			BandBlockCode bandBlockCode = (BandBlockCode)dataReader.GetByte(OrdinalBandBlockCode);
			if (!Enum.IsDefined(typeof(BandBlockCode), bandBlockCode))
			{
				throw new InvalidChannelPlanDatabaseException("Invalid band block code.");
			}
			byte bandBlockIndex = dataReader.GetByte(OrdinalBandBlockIndex);

			string bandName = dataReader.GetString(OrdinalBandName);
			BandCode bandCode = (BandCode)dataReader.GetByte(OrdinalBandCode);
			if (!Enum.IsDefined(typeof(BandCode), bandCode))
			{
				throw new InvalidChannelPlanDatabaseException("Invalid band code.");
			}
			byte bandIndex = dataReader.GetByte(OrdinalBandIndex);

			string groupName = dataReader.GetString(OrdinalGroupName);
			// The group and channel index columns are read as 32-bit integers and narrowed; in an
			// unchecked context the cast keeps only the low bits, so a stored channel index of
			// 65537 becomes 1.
			byte groupIndex = (byte)dataReader.GetInt32(OrdinalGroupIndex);
			string groupMemo = dataReader.GetString(OrdinalGroupMemo);

			string channelName = dataReader.GetString(OrdinalChannelName);
			ushort channelIndex = (ushort)dataReader.GetInt32(OrdinalChannelIndex);
			// The frequency is read at single precision and widened to double when passed to the
			// ChannelPlanItem constructor.
			float frequency = dataReader.GetFloat(OrdinalFrequency);
			// Only a stored value of exactly 1 counts as enabled; 0, 2 or any other byte gives
			// false.
			bool enabled = dataReader.GetByte(OrdinalEnabled) == 1;

			ChannelPlanPresetType presetType = (ChannelPlanPresetType)dataReader.GetByte(OrdinalPresetType);
			if (!Enum.IsDefined(typeof(ChannelPlanPresetType), presetType))
			{
				throw new InvalidChannelPlanDatabaseException("Invalid preset type.");
			}

			// The channel-name display type is passed through as a raw byte with no range check.
			byte chNameDispType = dataReader.GetByte(OrdinalChNameDispType);

			return new ChannelPlanItem(
				location,
				receiverType,
				simukeName,
				simukeCode,
				simukeIndex,
				bandBlockName,
				bandBlockCode,
				bandBlockIndex,
				bandName,
				bandCode,
				bandIndex,
				groupName,
				groupIndex,
				groupMemo,
				channelName,
				channelIndex,
				frequency,
				enabled,
				presetType,
				chNameDispType);
		}

		/// <summary>
		/// Zero-based column positions in the query result; SELECT * queries rely on the table's
		/// column order matching these positions, and a reordered table would misread values or
		/// fail the typed reads.
		/// </summary>
		private static readonly int OrdinalLocationCode = 0;
		private static readonly int OrdinalReceiverType = 1;
		private static readonly int OrdinalSimukeName = 2;
		private static readonly int OrdinalSimukeCode = 3;
		private static readonly int OrdinalSimukeIndex = 4;
		private static readonly int OrdinalBandBlockName = 5;
		private static readonly int OrdinalBandBlockCode = 6;
		private static readonly int OrdinalBandBlockIndex = 7;
		private static readonly int OrdinalBandName = 8;
		private static readonly int OrdinalBandCode = 9;
		private static readonly int OrdinalBandIndex = 10;
		private static readonly int OrdinalGroupName = 11;
		private static readonly int OrdinalGroupIndex = 12;
		private static readonly int OrdinalGroupMemo = 13;
		private static readonly int OrdinalChannelName = 14;
		private static readonly int OrdinalChannelIndex = 15;
		private static readonly int OrdinalFrequency = 16;
		private static readonly int OrdinalEnabled = 17;
		private static readonly int OrdinalPresetType = 18;
		private static readonly int OrdinalChNameDispType = 19;

		/// <summary>
		/// One logger shared by all instances, keyed to this class's type.
		/// </summary>
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
