/*
 * Marks recommended bands, groups and channels in the channel plan data of the
 * IChannelPlanDataProvider from the service locator, and reads them back. Update groups analysis
 * summaries by band, group and channel, clears every recommendation flag, then sets flags on
 * entries found in the provider. Clear resets band, group and channel flags. GenerateSummary walks
 * the same data and returns each recommended band-group-channel triple once. IsEnabled records
 * whether the last Update had any summaries, and Update and Clear both raise Updated after setting
 * it. Each operation locks this instance.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using System;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	///   <para>PLAY解析結果(ChannelPlanSummary)をもとに算出したおすすめchプランを表すクラス</para>
	/// </summary>
	internal class RecommendedGpCh : ObservableObject, Sony.WirelessStudio.Models.Internal.IRecommendedGpCh, Sony.WirelessStudio.ModelInterfaces.IRecommendedGpCh
	{
		/// <summary>
		/// Backing field for IsEnabled, read and written only under the lock on this instance.
		/// </summary>
		private bool isEnabled;

		/// <summary>
		///   <para>当該オブジェクトの状態をリセットし、プロパティを未設定状態にする。</para>
		/// </summary>
		public RecommendedGpCh()
		{
		}

		/// <summary>
		///   <para>
		///     現在の設定情報をもとに、BandからGpとChannelまでのおすすめプランが設定されているかどうか取得する。
		///   </para>
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				lock (this)
				{
					return this.isEnabled;
				}
			}
			set
			{
				// Compares and stores under the lock but raises PropertyChanged outside it, so
				// handlers that read IsEnabled or call back into this object do not run while the
				// lock is held; no event is raised when the value is unchanged.
				bool flag = false;
				lock (this)
				{
					if (this.isEnabled != value)
					{
						this.isEnabled = value;
						flag = true;
					}
				}
				if (flag)
				{
					this.RaisePropertyChanged("IsEnabled");
					return;
				}
			}
		}

		/// <summary>
		/// <para>
		/// おすすめなChannelのBand、Gp、Channel情報を生成する。 
		/// </para>
		/// </summary>
		/// <returns>
		/// おすすめなBand、Gp、Channel情報の列挙。
		/// </returns>
		public System.Collections.Generic.IEnumerable<IBandGpChInfo> GenerateSummary()
		{
			lock (this)
			{
				var result = new System.Collections.Generic.List<IBandGpChInfo>();
				var provider = ServiceLocator.GetInstance<IChannelPlanDataProvider>();
				// Reads the provider's flags as they stand, so the result reflects the last Update
				// or Clear rather than any summaries directly.
				foreach (var bandCode in provider.GetAllBandCodes())
				{
					foreach(ChannelPlanBandInfo bandInfo in provider.GetBandInfos(bandCode))
					{
						// A channel is included only when its band, its group and the channel
						// itself are all flagged.
						if (!bandInfo.IsRecommended)
						{
							continue;
						}
						foreach (ChannelPlanGroupInfo groupInfo in bandInfo.GroupInfos)
						{
							if (!groupInfo.IsRecommended)
							{
								continue;
							}
							foreach(ChannelPlanChannelInfo channelInfo in groupInfo.ChannelInfos)
							{
								if (!channelInfo.IsRecommended)
								{
									continue;
								}
								var bandGpChInfo = new BandGpChInfo
								{
									Band = new Sony.WirelessStudio.ModelInterfaces.BandInfo(bandInfo.Code, bandInfo.Name),
									Group = new Sony.WirelessStudio.ModelInterfaces.GroupInfo(groupInfo.Index, groupInfo.Name),
									Channel = new Sony.WirelessStudio.ModelInterfaces.ChannelInfo(channelInfo.Index, channelInfo.Name, channelInfo.Frequency)
								};
								// Skips a triple matching one already added, comparing band and
								// group with == and channel with Equals, so an entry equal to an
								// earlier one is listed once.
								if (result.Exists(x => x.Band == bandGpChInfo.Band && x.Group == bandGpChInfo.Group && x.Channel.Equals(bandGpChInfo.Channel)))
								{
									continue;
								}
								result.Add(bandGpChInfo);
							}
						}
					}
				}
				// Returns a new list built inside the lock; it is empty when nothing is flagged.
				return result;
			}
		}

		/// <summary>
		/// おすすめなGpCh情報を更新した際に発生するイベント。
		/// </summary>
		public event EventHandler Updated;

		/// <summary>
		///   <para>PLAY解析結果(ChannelPlanSummary)をもとにおすすめchプランを再計算させる。</para>
		/// </summary>
		/// <param name="channelPlanSummaries">
		///   <para>PLAY解析結果の列挙</para>
		/// </param>
		/// <remarks>
		/// 解析結果に含まれるBandCode、且つChannelPlanDataProviderが認識する
		/// 情報から、ここで扱うおすすめ情報を構築する。
		/// </remarks>
		public void Update(System.Collections.Generic.IEnumerable<ChannelPlanSummary> channelPlanSummaries)
		{
			bool isEnabled = false;
			lock (this)
			{
				// Summaries {A, Gp 1, Ch 26}, {A, 1, 27}, {A, 1, 26} become {A: {1: [26, 27]}}.
				var bandGpChMap = this.CreateBandGpChMap(channelPlanSummaries);
				var provider = ServiceLocator.GetInstance<IChannelPlanDataProvider>();
				// Band codes are copied into a list so the summaries' codes can be checked against
				// it below.
				var bandCodes = new System.Collections.Generic.List<BandCode>(provider.GetAllBandCodes());
				// Clear all
				foreach (var bandCode in bandCodes)
				{
					// Every flag is reset first, including simuke and band-block flags, so entries
					// recommended by an earlier Update but absent from these summaries lose their
					// mark.
					foreach (ChannelPlanBandInfo bandInfo in provider.GetBandInfos(bandCode))
					{
						bandInfo.IsRecommended = false;
						foreach (ChannelPlanGroupInfo groupInfo in bandInfo.GroupInfos)
						{
							groupInfo.IsRecommended = false;
							foreach (ChannelPlanChannelInfo channelInfo in groupInfo.ChannelInfos)
							{
								channelInfo.IsRecommended = false;
							}
						}
					}
					foreach (ChannelPlanSimukeInfo simukeInfo in provider.GetAvailableSimukesForBand(bandCode))
					{
						simukeInfo.IsRecommended = false;
					}
					foreach (ChannelPlanBandBlockInfo blockInfo in provider.GetAvailableBandBlocksForBand(bandCode))
					{
						blockInfo.IsRecommended = false;
					}
				}
				foreach (var kvb in bandGpChMap)
				{
					var bandCode = kvb.Key;
					var gpchMap = kvb.Value;
					// Summary bands the provider does not know are skipped, though they still
					// count toward IsEnabled below.
					if (bandCodes.Contains(bandCode))
					{
						foreach (var bandInfo in provider.GetBandInfos(bandCode))
						{
							bandInfo.IsRecommended = true;
							foreach (var gpchEntry in gpchMap)
							{
								// Groups and channels are matched by their Index value, not list
								// position; an index absent from the provider is skipped without
								// error, while its band stays flagged.
								var groupIndex = bandInfo.GroupInfos.FindIndex(x => x.Index == gpchEntry.Key);
								if (groupIndex != -1)
								{
									var groupInfo = bandInfo.GroupInfos[groupIndex];
									groupInfo.IsRecommended = true;
									foreach (var channelIndex in gpchEntry.Value)
									{
										var channelInfoIndex = groupInfo.ChannelInfos.FindIndex(x => x.Index == channelIndex);
										if (channelInfoIndex != -1)
										{
											var channelInfo = groupInfo.ChannelInfos[channelInfoIndex];
											channelInfo.IsRecommended = true;
										}
									}
								}
							}
						}
						// Every simuke and band block available for a summarized band is flagged,
						// whichever groups or channels matched.
						foreach (var simukeInfo in provider.GetAvailableSimukesForBand(bandCode))
						{
							simukeInfo.IsRecommended = true;
						}
						foreach (var blockInfo in provider.GetAvailableBandBlocksForBand(bandCode))
						{
							blockInfo.IsRecommended = true;
						}
					}
				}
				// True when any summary was given; a single summary for an unknown band still
				// enables it.
				isEnabled = bandGpChMap.Count != 0;
			}
			// Set after leaving the lock, so the IsEnabled setter takes the lock itself and raises
			// PropertyChanged before Updated fires.
			this.IsEnabled = isEnabled;
			this.Updated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// GpCh情報をクリアする。
		/// </summary>
		public void Clear()
		{
			lock (this)
			{
				var provider = ServiceLocator.GetInstance<IChannelPlanDataProvider>();
				var bandCodes = new System.Collections.Generic.List<BandCode>(provider.GetAllBandCodes());
				// Resets band, group and channel flags only; simuke and band-block flags keep
				// their last values.
				foreach (var bandCode in bandCodes)
				{
					foreach (var bandInfo in provider.GetBandInfos(bandCode))
					{
						bandInfo.IsRecommended = false;
						foreach (var gpchEntry in bandInfo.GroupInfos)
						{
							gpchEntry.IsRecommended = false;
							foreach (var chInfo in gpchEntry.ChannelInfos)
							{
								chInfo.IsRecommended = false;
							}
						}
					}
				}
			}
			// IsEnabled becomes false and Updated fires, in the same order as at the end of
			// Update.
			this.IsEnabled = false;
			this.Updated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Play解析結果から、おすすめGpChの生成に必要なデータ集合を生成する。
		/// </summary>
		/// <param name="channelPlanSummaries">
		/// PLAY解析結果の列挙。
		/// </param>
		/// <returns>
		/// <para>おすすめGpCh情報の元となるデータ集合。</para>
		/// <para>また、戻値は以下のような構造になっている。</para>
		/// <para>
		/// 生成されるデータ集合のキー情報はBandCodeで、
		/// 値はBand別のGp-Ch集合となっている。
		/// </para>
		/// <para>
		/// 更に、生成されるBand別のGp-Ch集合はキー情報がGpを表すインデックスで、
		/// 値がChの列挙が格納される。
		/// </para>
		/// </returns>
		private System.Collections.Generic.Dictionary<BandCode, System.Collections.Generic.Dictionary<byte, System.Collections.Generic.List<ushort>>> CreateBandGpChMap(System.Collections.Generic.IEnumerable<ChannelPlanSummary> channelPlanSummaries)
		{
			// Key: Band, Value: (Key: Gp, Value: Channels)
			var result = new System.Collections.Generic.Dictionary<BandCode, System.Collections.Generic.Dictionary<byte, System.Collections.Generic.List<ushort>>>();
			foreach (var summary in channelPlanSummaries)
			{
				// The summary's band code is cast to BandCode, the group index is used as given,
				// and the channel index is cast to ushort.
				var bandCode = (BandCode)summary.BandCode;
				if (!result.ContainsKey(bandCode))
				{
					result.Add(bandCode, new System.Collections.Generic.Dictionary<byte, System.Collections.Generic.List<ushort>>());
				}
				var gpchEntry = result[bandCode];
				if (!gpchEntry.ContainsKey(summary.GpIndex))
				{
					gpchEntry.Add(summary.GpIndex, new System.Collections.Generic.List<ushort>());
				}
				var channels = gpchEntry[summary.GpIndex];
				// A channel repeated within one group is stored once, in order of first
				// appearance.
				if (!channels.Contains((ushort)summary.ChIndex))
				{
					channels.Add((ushort)summary.ChIndex);
				}
			}
			return result;
		}
	}
}
