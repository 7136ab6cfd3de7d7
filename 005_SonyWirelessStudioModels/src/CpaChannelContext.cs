/*
 * Immutable holders for one channel selection from CPA data. CPAChannelContext keeps a band,
 * group, channel and group memo together with a list of CPABandBlockContext entries. Each of those
 * entries pairs a destination with a band block. All values are set once in the constructors and
 * exposed only through getters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models {
	/// <summary>
	///		CPAファイル由来のバンド/グループ/チャンネル情報をまとめたコンテキスト。
	/// </summary>
	internal class CPAChannelContext : ICPAChannelContext {
		#region Properties

		/// <summary>
		/// Kept private and read-only so callers see the entries only as an IEnumerable and cannot
		/// add or remove any.
		/// </summary>
		private ReadOnlyCollection<ICPABandBlockContext> InternalBandBlockContexts { get; }
		public IEnumerable<ICPABandBlockContext> BandBlockContexts => InternalBandBlockContexts;
		public BandInfo Band { get; }
		public GroupInfo Group { get; }
		public ChannelInfo Channel { get; }
		public String GroupMemo { get; }

		#endregion

		#region Constructors

		public CPAChannelContext(IEnumerable<ICPABandBlockContext> bandBlockContexts, BandInfo band, GroupInfo group,
			ChannelInfo channel, String groupMemo) {
			if (bandBlockContexts == null)
				throw new ArgumentNullException("bandBlockContexts");

			// Copies the input into a new list before wrapping it, so later changes to the
			// caller's collection do not show through BandBlockContexts; the input is enumerated
			// once, here.
			this.InternalBandBlockContexts = new ReadOnlyCollection<ICPABandBlockContext>(new List<ICPABandBlockContext>(bandBlockContexts));
			this.Band = band;
			this.Group = group;
			this.Channel = channel;
			this.GroupMemo = groupMemo;
		}

		#endregion Constructors
	}

	/// <summary>
	///		仕向けとバンドブロックの組を保持するコンテキスト。
	/// </summary>
	internal class CPABandBlockContext : ICPABandBlockContext {
		#region Properties

		public DestinationInfo Simuke { get; }
		public BandBlockInfo BandBlock { get; }

		#endregion

		#region Constructors

		public CPABandBlockContext(DestinationInfo simuke, BandBlockInfo bandBlock) {
			this.Simuke = simuke;
			this.BandBlock = bandBlock;
		}

		#endregion Constructors
	}
}
