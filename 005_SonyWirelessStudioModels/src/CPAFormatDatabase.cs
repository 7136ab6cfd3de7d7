/*
 * Reads rows of the CPA_Format table from a database file over OLE DB and returns them as
 * ICPAFormatItem objects. LookupByBandCode and LookupBySimukeCode each fill a query template with
 * the location's byte value and one code. For example, location 1 with band code 5 yields
 * LOCATION_CODE=1 AND BAND_CODE=5. Both templates also require ENABLED=1 and one of four
 * GROUP_MEMO values. Lookup opens a fresh connection per call, copies every row into a list
 * through CreateCPAFormatItem, and disposes the reader, command and connection before returning,
 * so callers get a complete list rather than a live reader.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// CPAフォーマットデータベースクラス
    /// </summary>
    public class CPAFormatDatabase : ICPAFormatDatabase
    {
        /// <summary>
        /// バンド種別から情報を取得するコマンド
        /// </summary>
        private const string LOOKUP_BY_BAND_CODE_COMMAND =
@"
                    SELECT * FROM CPA_Format WHERE LOCATION_CODE={0} AND
                                                   BAND_CODE={1} AND
                                                   ENABLED=1 AND
                                                   (GROUP_MEMO='WA' OR GROUP_MEMO='DO' OR GROUP_MEMO='DO2' OR GROUP_MEMO='NA')";

        /// <summary>
        /// シュミクレ種別から情報を取得するコマンド
        /// </summary>
        private const string LOOKUP_BY_SIMUKE_CODE_COMMAND =
@"
                    SELECT * FROM CPA_Format WHERE LOCATION_CODE={0} AND
                                                   SIMUKE_CODE={1} AND
                                                   ENABLED=1 AND
                                                   (GROUP_MEMO='WA' OR GROUP_MEMO='DO' OR GROUP_MEMO='DO2' OR GROUP_MEMO='NA')";


        /// <summary>
        /// CPAフォーマットデータベースクラスの初期化
        /// </summary>
        /// <param name="databaseFilePath">データベースファイルパス</param>
        public CPAFormatDatabase(string databaseFilePath)
        {
            // Only null is rejected. An empty or missing path is accepted here because nothing
            // touches the file until Lookup builds its connection string and opens the connection.
            if (databaseFilePath == null)
            {
                throw new ArgumentNullException("databaseFilePath");
            }

            // Only the path is kept. No connection is held between calls, so each lookup pays for
            // its own open and close, and the object holds no database resources that would need
            // disposing.
            this.DatabaseFilePath = databaseFilePath;
        }

        /// <summary>
        /// データベースファイルパス
        /// </summary>
        private string DatabaseFilePath { get; }

        /// <summary>
        /// バンド種別から参波数情報を取得する
        /// </summary>
        /// <param name="location">ロケーション</param>
        /// <param name="bandCode">バンド種別</param>
        /// <returns>CPA波数情報交換フォーマットの情報のコレクション</returns>
        public IEnumerable<ICPAFormatItem> LookupByBandCode(Location location, byte bandCode)
        {
            // SQL文を作成
            string commandText = string.Format(LOOKUP_BY_BAND_CODE_COMMAND, (byte)location, bandCode);

            // 抽出する
            return Lookup(commandText);
        }

        /// <summary>
        /// シュミクレ種別から参波数情報を取得する
        /// </summary>
        /// <param name="location">ロケーション</param>
        /// <param name="simukeCode">シュミクレ種別</param>
        /// <returns>CPA波数情報交換フォーマットの情報のコレクション</returns>
        public IEnumerable<ICPAFormatItem> LookupBySimukeCode(Location location, byte simukeCode)
        {
            // SQL文を作成
            string commandText = string.Format(LOOKUP_BY_SIMUKE_CODE_COMMAND, (byte)location, simukeCode);

            // 抽出する
            return Lookup(commandText);
        }

        /// <summary>
        /// データベースから情報を抽出する
        /// </summary>
        /// <param name="commandText">SQLコマンド</param>
        /// <returns>CPA波数情報交換フォーマットの情報のコレクション</returns>
        private IEnumerable<ICPAFormatItem> Lookup(string commandText)
        {
            // 結果コレクション
            var result = new List<ICPAFormatItem>();

            // プロバイダ名
            string providerName = "Microsoft.Jet.OLEDB.4.0;";

            // アクセスするファイルが保存されている場所をセットする
            string connectionString = "Provider = " + providerName + "; Data Source = " + this.DatabaseFilePath + "; ";

            // データ接続オブジェクト
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                // データコマンドオブジェクト
                using (OleDbCommand command = new OleDbCommand(commandText, connection))
                {
                    // DB接続オープン
                    connection.Open();

                    // データ参照オブジェクト
                    using (OleDbDataReader dataReader = command.ExecuteReader())
                    {
                        // Each Read moves to the next matching row. When the query matches
                        // nothing, the loop never runs and an empty list is returned, not null.
                        // Rows arrive in whatever order the database yields them, because neither
                        // query has an ORDER BY.
                        while (dataReader.Read())
                        {
                            // コレクションに追加
                            result.Add(CreateCPAFormatItem(dataReader));
                        }
                    }
                }
            }

            // 結果リターン
            return result;
        }

        /// <summary>
        /// CPAフォーマット項目を作成する
        /// </summary>
        /// <param name="dataReader">データ参照オブジェクト</param>
        /// <returns>CPAフォーマット項目</returns>
        private static CPAFormatItem CreateCPAFormatItem(OleDbDataReader dataReader)
        {
            // インデックスは、データベースのカラム順で並んでいることが前提
            var result = new CPAFormatItem
                         {
                             LocationCode = dataReader.GetByte(0),
                             ReceiverType = dataReader.GetByte(1),
                             SimukeName = dataReader.GetString(2),
                             SimukeCode = dataReader.GetByte(3),
                             SimukeIndex = dataReader.GetByte(4),
                             BandBlockName = dataReader.GetString(5),
                             BandBlockCode = dataReader.GetByte(6),
                             BandBlockIndex = dataReader.GetByte(7),
                             BandName = dataReader.GetString(8),
                             BandCode = dataReader.GetByte(9),
                             BandIndex = dataReader.GetByte(10),
                             GroupName = dataReader.GetString(11),
                             GroupIndex = dataReader.GetInt32(12),
                             CPAGroupIndex = dataReader.GetInt32(13),
                             GroupMemo = dataReader.GetString(14),
                             ChannelName = dataReader.GetString(15),
                             ChannelIndex = dataReader.GetInt32(16),
                             Frequency = dataReader.GetFloat(17),
                             Enabled = dataReader.GetByte(18),
                             PresetType = dataReader.GetByte(19),
                             ChNameDispType = dataReader.GetByte(20)
                         };

            // The typed getters do not convert, so a NULL cell, or a cell whose stored type
            // differs from its getter (such as a Single column read with GetInt32), throws. That
            // exception leaves Lookup and discards the rows already read. The ordinals 0 to 20
            // must follow the table's column order exactly, since SELECT * returns columns in
            // table order.
            return result;
        }
    }
}
