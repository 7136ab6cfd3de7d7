/*
 * Holds the status of the whole charger. It joins a common status, a fixed list of per-slot
 * statuses and the body's alert status, which goes to the base class. The slot count and the slot
 * lookups both come from that list.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	///     バッテリーチャージャーのステータスを表します。
	/// </summary>
	internal class BatteryChargerStatus : DeviceStatus, IBatteryChargerStatus
	{
		#region Constructors and Destructors

		/// <summary>
		///     BatteryChargerStatus クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="commonStatus">バッテリーチャージャーの共通ステータス。</param>
		/// <param name="slotStatuses">バッテリーチャージャーのスロットのステータスのリスト。</param>
		/// <param name="alertStatus">バッテリーチャージャー本体のアラートのステータス。</param>
		public BatteryChargerStatus( IBatteryChargerCommonStatus commonStatus, IEnumerable<IBatteryChargerSlotStatus> slotStatuses,
									 IDeviceAlertStatus alertStatus )
			: base( alertStatus )
		{
			// Both arguments are required. The alert status is passed on to the base constructor
			// before these checks run.
			if( commonStatus == null )
			{
				throw new ArgumentNullException( "commonStatus" );
			}
			if( slotStatuses == null )
			{
				throw new ArgumentNullException( "slotStatuses" );
			}

			CommonStatus = commonStatus;
			// The sequence is copied into a new list. Later changes to the caller's collection do
			// not change the slot count, but the slot status objects themselves are shared.
			SlotStatuses = new List<IBatteryChargerSlotStatus>( slotStatuses );
		}

		#endregion

		#region プロパティ

		private List<IBatteryChargerSlotStatus> SlotStatuses { get; }

		#endregion

		#region Implementation of IBatteryChargerStatus

		/// <summary>
		///     バッテリーチャージャーの状態を取得します。
		/// </summary>
		public IBatteryChargerCommonStatus CommonStatus { get; }

		/// <summary>
		///     スロットの数を取得します。
		/// </summary>
		public int NumberOfSlots
		{
			// The count comes from the list built in the constructor. With the blueprint's
			// construction it is 2.
			get { return SlotStatuses.Count; }
		}

		/// <summary>
		///     指定した位置に対応するバッテリーチャージャーのスロットのステータスを取得します。
		/// </summary>
		/// <param name="slotIndex">インデックス。</param>
		/// <returns>指定した位置に対応するバッテリーチャージャーのスロットのステータス。</returns>
		public IBatteryChargerSlotStatus SlotStatusAt( int slotIndex )
		{
			// An index below 0 or not below NumberOfSlots makes the list indexer throw
			// ArgumentOutOfRangeException.
			return SlotStatuses[slotIndex];
		}

		#endregion
	}
}
