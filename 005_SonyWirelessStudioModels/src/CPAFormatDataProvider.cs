/*
 * Caches CPA format items for one location so that callers can query them by band code, simuke
 * code, frequency or index fields without going back to the databases. The constructor only stores
 * the location and the two databases. Initialize must run before any query, because it builds both
 * maps and every query method dereferences them. Initialize and all query methods lock on the
 * instance, so a rebuild and a lookup do not interleave.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// リスト化されたCPA Format Itemに対して検索機能を提供するクラス。
    /// </summary>
    internal class CPAFormatDataProvider : ICPAFormatDataProvider
    {
        /// <summary>
        /// Filled by Initialize with only those band codes that have at least one item. A missing
        /// key therefore means there are no items for that band at this location. Every query
        /// except the simuke lookup reads this map.
        /// </summary>
        private IDictionary<byte, List<ICPAFormatItem>> CPAFormatItemsOfTargetBandMap; // キー:Band Code、値:CPA Format Item リスト
        /// <summary>
        /// Built the same way as the band map, keyed by destination code; only
        /// GetCPAFormatItemsBySimukeCode reads it.
        /// </summary>
        private IDictionary<byte, List<ICPAFormatItem>> CPAFormatItemsOfSimukeCodeMap; // キー:Simuke Code、値:CPA Format Item リスト

        #region コンストラクタ
        public CPAFormatDataProvider(IConfiguration configuration, ITargetBandDatabase targetBandDatabase, ICPAFormatDatabase cpaFormatDatabase)
        {
            // Each dependency is checked up front, so a null argument fails here with
            // ArgumentNullException rather than later inside Initialize.
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (targetBandDatabase == null)
            {
                throw new ArgumentNullException("targetBandDatabase");
            }
            if (cpaFormatDatabase == null)
            {
                throw new ArgumentNullException("cpaFormatDatabase");
            }

            // Only the location is kept from the configuration; Initialize passes it to every
            // database lookup.
            this.Location = configuration.Location;
            this.TargetBandDatabase = targetBandDatabase;
            this.CPAFormatDatabase = cpaFormatDatabase;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Locationを取得する。
        /// </summary>
        private Location Location { get; }

        /// <summary>
        /// Target Band Databaseを取得する。
        /// </summary>
        private ITargetBandDatabase TargetBandDatabase { get; }

        /// <summary>
        /// CPA Format Databaseを取得する。
        /// </summary>
        private ICPAFormatDatabase CPAFormatDatabase { get; }
        #endregion

        #region メソッド
        /// <summary>
        /// <see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatDataProvider" />を初期化する。
        /// </summary>
        public void Initialize()
        {
            // Both maps are replaced with new dictionaries, so a second call discards the earlier
            // contents instead of merging into them.
            lock (this)
            {
                CPAFormatItemsOfTargetBandMap = new Dictionary<byte, List<ICPAFormatItem>>();
                // Band rows can repeat a code, so codes are ordered and then made distinct, e.g.
                // 3,1,3 becomes 1,3. Each band is then looked up once, and Add never meets a
                // duplicate key.
                foreach (var bandCode in this.TargetBandDatabase.Lookup(this.Location).OrderBy(item => item.BandCode).Select(item => item.BandCode).Distinct())
                {
                    var cpaFormatItems = new List<ICPAFormatItem>(this.CPAFormatDatabase.LookupByBandCode(this.Location, bandCode).ToList());
                    // Bands with no items are left out, which keeps the rule that a present key
                    // always has a non-empty list.
                    if (cpaFormatItems.Count > 0)
                    {
                        CPAFormatItemsOfTargetBandMap.Add(bandCode, cpaFormatItems);
                    }
                }

                CPAFormatItemsOfSimukeCodeMap = new Dictionary<byte, List<ICPAFormatItem>>();
                foreach (var simukeCode in CommonUtility.AvailableDestinationCodes())
                {
                    // Each destination code is cast to byte, both for the lookup and as the
                    // dictionary key.
                    var cpaFormatItems = new List<ICPAFormatItem>(this.CPAFormatDatabase.LookupBySimukeCode(this.Location, (byte)simukeCode).ToList());
                    if (cpaFormatItems.Count() > 0)
                    {
                        CPAFormatItemsOfSimukeCodeMap.Add((byte)simukeCode, cpaFormatItems);
                    }
                }
            }
        }

        /// <summary>
        /// 指定した条件に従って、CPA Format Dataから<see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リストを取得する。
        /// </summary>
        /// <param name="bandCode">Band Code</param>
        /// <param name="cpaFormatItems"><see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リスト</param>
        public void GetCPAFormatItemsByBandCode(byte bandCode, out List<ICPAFormatItem> cpaFormatItems)
        {
            lock (this)
            {
                // An unknown band yields null, not an empty list, so callers must check for null.
                // A known band yields a new list, so a caller can change it without altering the
                // cache.
                cpaFormatItems = null;
                if (CPAFormatItemsOfTargetBandMap.ContainsKey(bandCode))
                {
                    cpaFormatItems = new List<ICPAFormatItem>(CPAFormatItemsOfTargetBandMap[bandCode]);
                }
            }
        }

        /// <summary>
        /// 指定した条件に従って、CPA Format Dataから<see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リストを取得する。
        /// </summary>
        /// <param name="simukeCode">Simuke Code</param>
        /// <param name="cpaFormatItems"><see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リスト</param>
        public void GetCPAFormatItemsBySimukeCode(byte simukeCode, out List<ICPAFormatItem> cpaFormatItems)
        {
            lock (this)
            {
                // Same contract as the band lookup: null for an unknown code, otherwise a copy of
                // the cached list.
                cpaFormatItems = null;
                if (CPAFormatItemsOfSimukeCodeMap.ContainsKey(simukeCode))
                {
                    cpaFormatItems = new List<ICPAFormatItem>(CPAFormatItemsOfSimukeCodeMap[simukeCode]);
                }
            }
        }

        /// <summary>
        /// 指定した条件に従って、CPA Format Dataから<see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リストを取得する。
        /// </summary>
        /// <param name="bandCode">Band Code</param>
        /// <param name="match">条件</param>
        /// <returns><see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リスト</returns>
        public IEnumerable<ICPAFormatItem> GetCPAFormatItems(byte bandCode, Predicate<ICPAFormatItem> match)
        {
            lock (this)
            {
                if (CPAFormatItemsOfTargetBandMap.ContainsKey(bandCode))
                {
                    // Filtering is deferred, so match runs for each item only when the caller
                    // enumerates, after the lock has been released.
                    return CPAFormatItemsOfTargetBandMap[bandCode].Where(item => match(item));
                }

                // An unknown band gives an empty sequence rather than null, unlike the
                // out-parameter lookups.
                return new ICPAFormatItem[0];
            }
        }

        /// <summary>
        /// 指定した条件に従って、CPA Format Dataから<see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リストを取得する。
        /// </summary>
        /// <param name="bandCode">Band Code</param>
        /// <param name="simukeCode">Simuke Code</param>
        /// <param name="cpaGpIndex">CPA Group Index</param>
        /// <param name="chIndex">Channel Index</param>
        /// <param name="gpIndex">Group Index</param>
        /// <returns><see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リスト</returns>
        public IEnumerable<ICPAFormatItem> GetCPAFormatItems(byte bandCode, byte simukeCode, byte cpaGpIndex, int chIndex, byte gpIndex)
        {
            lock (this)
            {
                if (CPAFormatItemsOfTargetBandMap.ContainsKey(bandCode))
                {
                    // An item is kept only if all four fields are equal to the arguments. For
                    // example, simukeCode 2, cpaGpIndex 1, chIndex 5 and gpIndex 0 keep just the
                    // items carrying exactly those four values.
                    return CPAFormatItemsOfTargetBandMap[bandCode]
                        .Where(item => simukeCode == item.SimukeCode)
                        .Where(item => cpaGpIndex == item.CPAGroupIndex)
                        .Where(item => chIndex == item.ChannelIndex)
                        .Where(item => gpIndex == item.GroupIndex);
                }

                return new ICPAFormatItem[0];
            }
        }

        /// <summary>
        /// 指定した条件に従って、CPA Format Dataから<see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リストを取得する。
        /// </summary>
        /// <param name="bandCode">Band Code</param>
        /// <param name="frequency">周波数[MHz]</param>
        /// <returns><see cref="Sony.WirelessStudio.ModelInterfaces.ICPAFormatItem" />リスト</returns>
        public IEnumerable<ICPAFormatItem> GetCPAFormatItemsByFrequency(byte bandCode, float frequency)
        {
            lock (this)
            {
                if (CPAFormatItemsOfTargetBandMap.ContainsKey(bandCode))
                {
                    // Frequencies are compared with exact float equality, so the argument must
                    // equal the stored value exactly; 470.0 does not match a stored 470.0001.
                    return CPAFormatItemsOfTargetBandMap[bandCode].Where(item => frequency == item.Frequency);
                }

                // An unknown band returns an empty array, so callers can enumerate the result
                // without a null check.
                return new ICPAFormatItem[0];
            }
        }
        #endregion
    }
}
