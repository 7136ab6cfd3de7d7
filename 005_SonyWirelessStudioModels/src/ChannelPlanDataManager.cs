/*
 * Builds an in-memory channel plan tree from the CHP_format table and answers lookups against it.
 * Initialize walks each record down the chain receiver type, simuke, band block, band, group,
 * channel, and creates a node only when no sibling with the same key exists. It also fills a flat
 * simuke list and a dictionary that indexes nodes by band code. The query methods descend the tree
 * one level at a time through private helpers that return a shared empty list at the first missing
 * key. Every public entry locks the instance, and Initialize must run before the band-code methods
 * because only Initialize assigns their dictionary.
 */
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using log4net;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="IChannelPlanDataManager"/>の具象クラスです。
    /// </summary>
    internal class ChannelPlanDataManager : IChannelPlanDataManager, IChannelPlanDataProvider
    {
        /// <summary>
        /// <see cref="ChannelPlanDataManager"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="channelPlanDatabase"><see cref="IChannelPlanDatabase"/>。</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="channelPlanDatabase"/>に<c>null</c>を指定した場合にスローされる例外です。
        /// </exception>
        public ChannelPlanDataManager(IChannelPlanDatabase channelPlanDatabase)
        {
            // A null database is rejected here rather than at the first Execute call inside
            // Initialize.
            if (channelPlanDatabase == null)
            {
                throw new ArgumentNullException("channelPlanDatabase");
            }

            // Stored for Initialize, which issues the single query that builds the whole tree.
            ChannelPlanDatabase = channelPlanDatabase;

            // No code in this class clears either list, and Initialize only appends to them. A
            // second Initialize therefore finds the nodes already built and adds only rows whose
            // keys are new.
            ReceiverTypeInfos = new List<ChannelPlanReceiverTypeInfo>();
            SimukeInfos = new List<ChannelPlanSimukeInfo>();
        }

        /// <summary>
        /// <see cref="IChannelPlanDatabase"/>を取得します。
        /// </summary>
        private IChannelPlanDatabase ChannelPlanDatabase { get; }

        /// <summary>
        /// <see cref="ChannelPlanReceiverTypeInfo"/>のコレクションを取得します。
        /// </summary>
        private List<ChannelPlanReceiverTypeInfo> ReceiverTypeInfos { get; }

        /// <summary>
        /// <see cref="ChannelPlanSimukeInfo"/>のコレクションを取得します。
        /// </summary>
        private List<ChannelPlanSimukeInfo> SimukeInfos { get; }

        /// <summary>
        /// バンドコードに紐付く<see cref="BandRelevantInfo"/>のディクショナリを取得または設定します。
        /// </summary>
        private Dictionary<BandCode, BandRelevantInfo> BandRelevantInfoDictionary { get; set; }

        #region IChannelPlanDataManager members

        /// <summary>
        /// データベースから対象情報を検索し、チャンネルプランデータを確立させます。
        /// </summary>
        public void Initialize()
        {
            // The lock is held for the whole query, and every lookup also takes it, so lookups on
            // other threads wait until the tree and dictionary are complete.
            lock (this)
            {
                // The channel name header and delimiter are read once, before the query, and
                // applied to every flagged row below.
                IDwlNcGeneral general = ServiceLocator.GetInstance<IDwlNc>().General;
                string channelNameHeader = general.ChannelNameHeader;
                string channelNameDelimiter = general.ChannelNameDelimiter;
                // The band-code index is built in a local dictionary and assigned to the property
                // only after all rows are processed. A repeated Initialize therefore replaces the
                // index whole instead of merging into the old one.
                var dict = new Dictionary<BandCode, BandRelevantInfo>();
                
                // Each record passed to the callback adds at most one node per level. Because the
                // ORDER BY sorts by receiver type and then by each level's index, children are
                // appended in the order of those sort columns, and later code relies on that when
                // it takes element 0 as the first band block.
                ChannelPlanDatabase.Execute(
                    "SELECT * FROM CHP_format ORDER BY RECEIVER_TYPE, SIMUKE_INDEX, BAND_BLOCK_INDEX, BAND_INDEX, GROUP_INDEX, CHANNEL_INDEX",
                    dataRecord =>
                    {
                        /********************************
                         * 受信機種情報の作成
                         ********************************/
                        ChannelPlanReceiverType receiverType = (ChannelPlanReceiverType)dataRecord.GetByte(1);
                        // Receiver types are matched by type value. The first row of a type
                        // creates its node, and later rows reuse it.
                        ChannelPlanReceiverTypeInfo receiverTypeInfo = ReceiverTypeInfos
                            .Find(aReceiverTypeInfo => aReceiverTypeInfo.Type == receiverType);
                        if (receiverTypeInfo == null)
                        {
                            receiverTypeInfo = new ChannelPlanReceiverTypeInfo(receiverType);
                            ReceiverTypeInfos.Add(receiverTypeInfo);
                        }

                        /********************************
                         * 仕向け地情報の作成
                         ********************************/
                        string simukeName = dataRecord.GetString(2);
                        // Column 3 is cast straight to DestinationCode, so a byte with no matching
                        // enum member still yields a value and becomes its own simuke node.
                        DestinationCode simukeCode = (DestinationCode)dataRecord.GetByte(3);
                        byte simukeIndex = dataRecord.GetByte(4);
                        // Simukes are keyed by code only within the current receiver type. If a
                        // later row has the same code but a different name or index, the first
                        // row's name and index are kept.
                        ChannelPlanSimukeInfo simukeInfo = receiverTypeInfo.SimukeInfos.Find(aSimukeInfo => aSimukeInfo.Code == simukeCode);
                        if (simukeInfo == null)
                        {
                            simukeInfo = new ChannelPlanSimukeInfo(simukeCode, simukeName, simukeIndex);
                            receiverTypeInfo.SimukeInfos.Add(simukeInfo);
                        }

                        // 検出された仕向け地の一覧を作成しておく
                        if (!SimukeInfos.Exists(x => (x.Code == simukeInfo.Code) && (x.Name == simukeInfo.Name) && (x.Index == simukeInfo.Index)))
                        {
                            // The flat list deduplicates by value, comparing code, name and index
                            // together, not by reference. Two receiver types with the same code,
                            // name and index add only the first node, while the same code under a
                            // different name adds a second entry.
                            SimukeInfos.Add(simukeInfo);
                        }

                        /********************************
                         * バンドブロック情報の作成
                         ********************************/
                        string bandBlockName = dataRecord.GetString(5);
                        // Band blocks follow the same rule: they are keyed by code inside the
                        // current simuke, and the first row's name and index win.
                        BandBlockCode bandBlockCode = (BandBlockCode)dataRecord.GetByte(6);
                        byte bandBlockIndex = dataRecord.GetByte(7);
                        ChannelPlanBandBlockInfo bandBlockInfo = simukeInfo.BandBlockInfos.Find(aBandBlockInfo => aBandBlockInfo.Code == bandBlockCode);
                        if (bandBlockInfo == null)
                        {
                            bandBlockInfo = new ChannelPlanBandBlockInfo(bandBlockCode, bandBlockName, bandBlockIndex);
                            simukeInfo.BandBlockInfos.Add(bandBlockInfo);
                        }
                        
                        /********************************
                         * バンド情報の作成
                         ********************************/
                        string bandName = dataRecord.GetString(8);
                        // Bands are keyed by code inside the current band block. One band code
                        // under two band blocks or two simukes therefore gives two separate
                        // ChannelPlanBandInfo objects, each with its own groups.
                        BandCode bandCode = (BandCode)dataRecord.GetByte(9);
                        byte bandIndex = dataRecord.GetByte(10);
                        ChannelPlanBandInfo bandInfo = bandBlockInfo.BandInfos.Find(aBandInfo => aBandInfo.Code == bandCode);
                        if (bandInfo == null)
                        {
                            bandInfo = new ChannelPlanBandInfo(bandCode, bandName, bandIndex);
                            bandBlockInfo.BandInfos.Add(bandInfo);
                        }

                        /********************************
                         * グループ情報の作成
                         ********************************/
                        string groupName = dataRecord.GetString(11);
                        // The group index is read as a 32-bit integer and narrowed to byte. Under
                        // default unchecked arithmetic, values above 255 wrap, so a stored 300
                        // becomes 44.
                        byte groupIndex = (byte)dataRecord.GetInt32(12);
                        // Groups are keyed by this narrowed index, not by name, within the current
                        // band.
                        ChannelPlanGroupInfo groupInfo = bandInfo.GroupInfos.Find(aGroupInfo => aGroupInfo.Index == groupIndex);
                        if (groupInfo == null)
                        {
                            groupInfo = new ChannelPlanGroupInfo(groupIndex, groupName);
                            bandInfo.GroupInfos.Add(groupInfo);
                        }
                        
                        /********************************
                         * チャンネル情報の作成
                         ********************************/
                        string channelName = dataRecord.GetString(14);
                        // Channel indexes are narrowed to ushort the same way, so values above
                        // 65535 wrap.
                        ushort channelIndex = (ushort)dataRecord.GetInt32(15);
                        float channelFrequency = dataRecord.GetFloat(16);
                        // When column 19 holds 1, the name is wrapped before the duplicate check,
                        // and any other value leaves it untouched. For example, header CH, name 07
                        // and delimiter : give CH07:.
                        if (dataRecord.GetByte(19) == 1)
                        {
                            channelName = channelNameHeader + channelName + channelNameDelimiter;
                        }
                        // A channel whose index already exists in the group is skipped, so the
                        // name and frequency from later rows with that index are dropped.
                        ChannelPlanChannelInfo channelInfo = groupInfo.ChannelInfos.Find(aChannelInfo => aChannelInfo.Index == channelIndex);
                        if (channelInfo == null)
                        {
                            channelInfo = new ChannelPlanChannelInfo(channelIndex, channelName, channelFrequency);
                            groupInfo.ChannelInfos.Add(channelInfo);
                        }

                        // 内部バンド情報を作成する。
                        {
                            // バンドコード開始。
                            if (!dict.ContainsKey(bandCode))
                            {
                                // Each band code gets one BandRelevantInfo the first time it is
                                // seen, shared across all receiver types and simukes.
                                dict.Add(bandCode, new BandRelevantInfo());
                            }

                            BandRelevantInfo info = dict[bandCode];

                            // 内部バンド情報を作成する。
                            {
                                // Bands
                                if (!info.Bands.Exists(x => object.ReferenceEquals(x, bandInfo)))
                                {
                                    // The band node recurs on every row of its groups and
                                    // channels, so comparing by reference adds it only the first
                                    // time. Each distinct node is held once.
                                    info.Bands.Add(bandInfo);
                                }

                                // BandBlocks
                                if (!info.BandBlocks.Exists(x => object.ReferenceEquals(x, bandBlockInfo)))
                                {
                                    // The band block is this band node's parent, so BandBlocks
                                    // ends up listing every block in which the band code occurs.
                                    info.BandBlocks.Add(bandBlockInfo);
                                }

                                // Simukes
                                if (!info.Simukes.Exists(x => object.ReferenceEquals(x, simukeInfo)))
                                {
                                    // These are the per-receiver-type simuke nodes, so one simuke
                                    // code used by two receiver types can appear twice here,
                                    // unlike in the value-deduplicated flat list.
                                    info.Simukes.Add(simukeInfo);
                                }
                            }
                        }
                    });

                // The dictionary is null until this assignment, which is why the band-code lookups
                // need Initialize to have run first.
                this.BandRelevantInfoDictionary = dict;

                // 利用可能なsimukeを列挙しておく
                Log.Debug("Available simuke infos");
                // The flat simuke list is written to the debug log once loading ends.
                foreach (ChannelPlanSimukeInfo info in this.SimukeInfos)
                {
                    Log.DebugFormat("  {0}", info);
                }
            }
        }

        /// <summary>
        /// 受信機種に応じた
        /// <see cref="IChannelPlanSimukeDataContext"/>を作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <returns><see cref="IChannelPlanSimukeDataContext"/>。</returns>
        public IChannelPlanSimukeDataContext RequestSimukeDataContext(ChannelPlanReceiverType receiverType)
        {
            // The new context wraps the receiver type's own simuke list, or the shared empty list
            // when the type is unknown. The lock covers only this lookup, not later reads through
            // the context.
            lock (this)
            {
                return new ChannelPlanSimukeDataContext(AvailableSimukeInfos(receiverType));
            }
        }

        /// <summary>
        /// 受信機種に応じた
        /// <see cref="ChannelPlanSimukeInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <returns><see cref="ChannelPlanSimukeInfo"/>のコレクション。</returns>
        List<ChannelPlanSimukeInfo> IChannelPlanDataProvider.GetAvailableSimukeInfos(ChannelPlanReceiverType receiverType)
        {
            // Returns the list stored in the tree, not a copy, so changes made by the caller reach
            // the loaded data.
            lock (this)
            {
                return this.AvailableSimukeInfos(receiverType);
            }
        }

        List<ChannelPlanSimukeInfo> IChannelPlanDataProvider.GetAllAvailableSimukeInfos()
        {
            lock (this)
            {
                // Returns the flat simuke list itself rather than a copy. It is empty until
                // Initialize has run, because the constructor creates it empty.
                return this.SimukeInfos;
            }
        }

        /// <summary>
        /// 受信機種、仕向け地に応じた
        /// <see cref="ChannelPlanBandBlockInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <returns><see cref="ChannelPlanBandBlockInfo"/>のコレクション。</returns>
        List<ChannelPlanBandBlockInfo> IChannelPlanDataProvider.GetAvailableBandBlockInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode)
        {
            // Yields the simuke node's band block list, or the shared empty list when either the
            // receiver type or the simuke code is not found.
            lock (this)
            {
                return this.AvailableBandBlockInfos(receiverType, simukeCode);
            }
        }

        /// <summary>
        /// 受信機種、仕向け地に応じた
        /// <see cref="ChannelPlanBandInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <returns><see cref="ChannelPlanBandInfo"/>のコレクション。</returns>
        List<ChannelPlanBandInfo> IChannelPlanDataProvider.GetAvailableBandInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode)
        {
            // Only the simuke's first band block is used: its bands are returned and any other
            // blocks are ignored.
            lock (this)
            {
                return this.AvailableBandInfos(receiverType, simukeCode);
            }
        }

        /// <summary>
        /// 受信機種、仕向け地、バンドブロックコードに応じた
        /// <see cref="ChannelPlanBandInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandBlockCode">バンドブロックコード。</param>
        /// <returns><see cref="ChannelPlanBandInfo"/>のコレクション。</returns>
        List<ChannelPlanBandInfo> IChannelPlanDataProvider.GetAvailableBandInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandBlockCode bandBlockCode)
        {
            // Unlike the two-argument overload, this selects the band block by code instead of
            // taking the first one.
            lock (this)
            {
                return this.AvailableBandInfos(receiverType, simukeCode, bandBlockCode);
            }
        }

        /// <summary>
        /// 受信機種、仕向け地、バンドコードに応じた
        /// <see cref="ChannelPlanGroupInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandCode">バンドコード。</param>
        /// <returns><see cref="ChannelPlanGroupInfo"/>のコレクション。</returns>
        List<ChannelPlanGroupInfo> IChannelPlanDataProvider.GetAvailableGroupInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandCode bandCode)
        {
            // The band is searched for only inside the first band block, so a band code that
            // exists only in a later block gives an empty list.
            lock (this)
            {
                return this.AvailableGroupInfos(receiverType, simukeCode, bandCode);
            }
        }

        /// <summary>
        /// 受信機種、仕向け地、バンドブロックコード、バンドコードに応じた
        /// <see cref="ChannelPlanGroupInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandBlockCode">バンドブロックコード。</param>
        /// <param name="bandCode">バンドコード。</param>
        /// <returns><see cref="ChannelPlanGroupInfo"/>のコレクション。</returns>
        List<ChannelPlanGroupInfo> IChannelPlanDataProvider.GetAvailableGroupInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandBlockCode bandBlockCode, BandCode bandCode)
        {
            // Same lookup, but through the named band block, so bands in any block can be reached.
            lock (this)
            {
                return this.AvailableGroupInfos(receiverType, simukeCode, bandBlockCode, bandCode);
            }
        }

        /// <summary>
        /// 受信機種、仕向け地、バンド、グループに応じた
        /// <see cref="ChannelPlanChannelInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandCode">バンドコード。</param>
        /// <param name="groupIndex">グループインデックス。</param>
        /// <returns><see cref="ChannelPlanChannelInfo"/>のコレクション。</returns>
        List<ChannelPlanChannelInfo> IChannelPlanDataProvider.GetAvailableChannelInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandCode bandCode, int groupIndex)
        {
            // Descends through the first band block only, then matches groupIndex against each
            // group's stored index.
            lock (this)
            {
                return this.AvailableChannelInfos(receiverType, simukeCode, bandCode, groupIndex);
            }
        }

        /// <summary>
        /// 受信機種、仕向け地、バンドブロックコード、バンド、グループに応じた
        /// <see cref="ChannelPlanChannelInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandBlockCode">バンドブロックコード。</param>
        /// <param name="bandCode">バンドコード。</param>
        /// <param name="groupIndex">グループインデックス。</param>
        /// <returns><see cref="ChannelPlanChannelInfo"/>のコレクション。</returns>
        List<ChannelPlanChannelInfo> IChannelPlanDataProvider.GetAvailableChannelInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandBlockCode bandBlockCode, BandCode bandCode, int groupIndex)
        {
            // Five-key form: the band block is named explicitly, so groups and channels under
            // later band blocks are also reachable.
            lock (this)
            {
                return this.AvailableChannelInfos(receiverType, simukeCode, bandBlockCode, bandCode, groupIndex);
            }
        }

        /// <summary>
        /// 存在するすべてのバンドコードを返します。
        /// </summary>
        IEnumerable<BandCode> IChannelPlanDataProvider.GetAllBandCodes()
        {
            lock (this)
            {
                // ToArray copies the keys, so callers can enumerate them without holding the lock.
                // This call requires Initialize to have run, since the dictionary is assigned only
                // there.
                return this.BandRelevantInfoDictionary.Keys.ToArray();
            }
        }

        /// <summary>
        /// バンドコードに関連するバンド情報を返します。
        /// </summary>
        /// <param name="bandCode">バンドコード。</param>
        IEnumerable<ChannelPlanBandInfo> IChannelPlanDataProvider.GetBandInfos(BandCode bandCode)
        {
            lock (this)
            {
                // An unknown band code gives an empty array. A known code gives a snapshot of
                // every band node carrying that code, across all receiver types, simukes and band
                // blocks.
                if (this.BandRelevantInfoDictionary.ContainsKey(bandCode))
                {
                    return this.BandRelevantInfoDictionary[bandCode].Bands.ToArray();
                }
                return new ChannelPlanBandInfo[0];
            }
        }

        /// <summary>
        /// バンドに対して、存在する仕向け先情報を返します。
        /// </summary>
        /// <param name="band">バンド。</param>
        IEnumerable<ChannelPlanSimukeInfo> IChannelPlanDataProvider.GetAvailableSimukesForBand(BandCode band)
        {
            lock (this)
            {
                // An unknown band gives an empty array rather than an exception.
                if (!this.BandRelevantInfoDictionary.ContainsKey(band))
                {
                    return new ChannelPlanSimukeInfo[0];
                }
                // Returns a copy taken at call time, and the same simuke code may appear once per
                // receiver type.
                return this.BandRelevantInfoDictionary[band].Simukes.ToArray();
            }
        }

        /// <summary>
        /// 指定したバンドコードに対して有効なバンドブロック情報を返します。
        /// </summary>
        /// <param name="band">バンドコード。</param>
        IEnumerable<ChannelPlanBandBlockInfo> IChannelPlanDataProvider.GetAvailableBandBlocksForBand(BandCode band)
        {
            lock (this)
            {
                // An unknown band gives an empty array.
                if (!this.BandRelevantInfoDictionary.ContainsKey(band))
                {
                    return new ChannelPlanBandBlockInfo[0];
                }
                // Returns, as a copy, every band block in which this band code occurs, in the
                // order the rows were read.
                return this.BandRelevantInfoDictionary[band].BandBlocks.ToArray();
            }
        }

        #endregion IChannelPlanDataManager members

        /// <summary>
        /// 受信機種に応じた
        /// <see cref="ChannelPlanSimukeInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <returns><see cref="ChannelPlanSimukeInfo"/>のコレクション。</returns>
        private List<ChannelPlanSimukeInfo> AvailableSimukeInfos(ChannelPlanReceiverType receiverType)
        {
            // Every helper below starts its descent here, from the receiver type node.
            ChannelPlanReceiverTypeInfo receiverTypeInfo = ReceiverTypeInfos.Find(info => info.Type == receiverType);
            if (receiverTypeInfo == null)
            {
                // The static empty list is shared by every instance and handed out as is, so
                // returned lists must be treated as read-only.
                return EmptySimukeInfos;
            }

            // The node's live simuke list is returned, not a copy.
            return receiverTypeInfo.SimukeInfos;
        }

        /// <summary>
        /// 受信機種、仕向け地に応じた
        /// <see cref="ChannelPlanBandBlockInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <returns><see cref="ChannelPlanBandBlockInfo"/>のコレクション。</returns>
        private List<ChannelPlanBandBlockInfo> AvailableBandBlockInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode)
        {
            List<ChannelPlanSimukeInfo> simukeInfos = AvailableSimukeInfos(receiverType);
            if (simukeInfos == null)
            {
                return EmptyBandBlockInfos;
            }

            // Simukes are keyed by code within a receiver type, so at most one node can match
            // here.
            ChannelPlanSimukeInfo simukeInfo = simukeInfos.Find(info => info.Code == simukeCode);
            if (simukeInfo == null)
            {
                return EmptyBandBlockInfos;
            }

            return simukeInfo.BandBlockInfos;
        }

        /// <summary>
        /// 受信機種、仕向け地に応じた
        /// <see cref="ChannelPlanBandInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <returns><see cref="ChannelPlanBandInfo"/>のコレクション。</returns>
        private List<ChannelPlanBandInfo> AvailableBandInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode)
        {
            List<ChannelPlanBandBlockInfo> bandBlockInfos = AvailableBandBlockInfos(receiverType, simukeCode);
            // An empty block list yields no bands, because element 0 is needed below.
            if ((bandBlockInfos == null) || (bandBlockInfos.Count == 0))
            {
                return EmptyBandInfos;
            }

            // Element 0 is the block from the earliest row read under this simuke. Given the
            // query's ORDER BY, that is normally the lowest band block index.
            return bandBlockInfos[0].BandInfos;
        }

        /// <summary>
        /// 受信機種、仕向け地、バンドブロックコードに応じた
        /// <see cref="ChannelPlanBandInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandBlockCode">バンドブロックコード。</param>
        /// <returns><see cref="ChannelPlanBandInfo"/>のコレクション。</returns>
        private List<ChannelPlanBandInfo> AvailableBandInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandBlockCode bandBlockCode)
        {
            List<ChannelPlanBandBlockInfo> bandBlockInfos = AvailableBandBlockInfos(receiverType, simukeCode);
            if (bandBlockInfos == null)
            {
                return EmptyBandInfos;
            }

            // The band block is matched by code among this simuke's blocks.
            ChannelPlanBandBlockInfo bandBlockInfo = bandBlockInfos.Find(info => info.Code == bandBlockCode);
            if (bandBlockInfo == null)
            {
                return EmptyBandInfos;
            }

            return bandBlockInfo.BandInfos;
        }

        /// <summary>
        /// 受信機種、仕向け地、バンドコードに応じた
        /// <see cref="ChannelPlanGroupInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandCode">バンドコード。</param>
        /// <returns><see cref="ChannelPlanGroupInfo"/>のコレクション。</returns>
        private List<ChannelPlanGroupInfo> AvailableGroupInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandCode bandCode)
        {
            // The two-argument helper returns an empty list rather than null when nothing is
            // found, so Find can be called on its result directly and simply finds nothing.
            ChannelPlanBandInfo bandInfo = AvailableBandInfos(receiverType, simukeCode).Find(info => info.Code == bandCode);
            if (bandInfo == null)
            {
                return EmptyGroupInfos;
            }

            return bandInfo.GroupInfos;
        }

        /// <summary>
        /// 受信機種、仕向け地、バンドブロックコード、バンドコードに応じた
        /// <see cref="ChannelPlanGroupInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandBlockCode">バンドブロックコード。</param>
        /// <param name="bandCode">バンドコード。</param>
        /// <returns><see cref="ChannelPlanGroupInfo"/>のコレクション。</returns>
        private List<ChannelPlanGroupInfo> AvailableGroupInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandBlockCode bandBlockCode, BandCode bandCode)
        {
            // Same pattern as above, but the bands come from the named band block.
            ChannelPlanBandInfo bandInfo = AvailableBandInfos(receiverType, simukeCode, bandBlockCode).Find(info => info.Code == bandCode);
            if (bandInfo == null)
            {
                return EmptyGroupInfos;
            }

            return bandInfo.GroupInfos;
        }

        /// <summary>
        /// 受信機種、仕向け地、バンド、グループに応じた
        /// <see cref="ChannelPlanChannelInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandCode">バンドコード。</param>
        /// <param name="groupIndex">グループインデックス。</param>
        /// <returns><see cref="ChannelPlanChannelInfo"/>のコレクション。</returns>
        private List<ChannelPlanChannelInfo> AvailableChannelInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandCode bandCode, int groupIndex)
        {
            // The group is found by index among the groups of the band chosen through the first
            // band block.
            ChannelPlanGroupInfo groupInfo = AvailableGroupInfos(receiverType, simukeCode, bandCode).Find(info => info.Index == groupIndex);
            if (groupInfo == null)
            {
                return EmptyChannelInfos;
            }

            return groupInfo.ChannelInfos;
        }

        /// <summary>
        /// 受信機種、仕向け地、バンドブロックコード、バンド、グループに応じた
        /// <see cref="ChannelPlanChannelInfo"/>のコレクションを作成して返します。
        /// </summary>
        /// <param name="receiverType"><see cref="ChannelPlanReceiverType"/>。</param>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <param name="bandBlockCode">バンドブロックコード。</param>
        /// <param name="bandCode">バンドコード。</param>
        /// <param name="groupIndex">グループインデックス。</param>
        /// <returns><see cref="ChannelPlanChannelInfo"/>のコレクション。</returns>
        private List<ChannelPlanChannelInfo> AvailableChannelInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandBlockCode bandBlockCode, BandCode bandCode, int groupIndex)
        {
            // The group's live channel list is returned, or the shared empty list when no group
            // matches.
            ChannelPlanGroupInfo groupInfo = AvailableGroupInfos(receiverType, simukeCode, bandBlockCode, bandCode).Find(info => info.Index == groupIndex);
            if (groupInfo == null)
            {
                return EmptyChannelInfos;
            }

            return groupInfo.ChannelInfos;
        }

        /// <summary>
        /// Simukeの情報が空である場合のセントネルオブジェクトを取得します。
        /// </summary>
        private static readonly List<ChannelPlanSimukeInfo> EmptySimukeInfos =
            new List<ChannelPlanSimukeInfo>();

        /// <summary>
        /// BandBlockの情報が空である場合のセントネルオブジェクトを取得します。
        /// </summary>
        private static readonly List<ChannelPlanBandBlockInfo> EmptyBandBlockInfos =
            new List<ChannelPlanBandBlockInfo>();

        /// <summary>
        /// Bandの情報が空である場合のセントネルオブジェクトを取得します。
        /// </summary>
        private static readonly List<ChannelPlanBandInfo> EmptyBandInfos =
            new List<ChannelPlanBandInfo>();

        /// <summary>
        /// Groupの情報が空である場合のセントネルオブジェクトを取得します。
        /// </summary>
        private static readonly List<ChannelPlanGroupInfo> EmptyGroupInfos =
            new List<ChannelPlanGroupInfo>();

        /// <summary>
        /// Channelの情報が空である場合のセントネルオブジェクトを取得します。
        /// </summary>
        private static readonly List<ChannelPlanChannelInfo> EmptyChannelInfos =
            new List<ChannelPlanChannelInfo>();

        /// <summary>
        /// ロガーです。
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
