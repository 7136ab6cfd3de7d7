/*
 * Holds the list of root devices, each the top of a device tree, and keeps it sorted by device
 * type and then by IP address after every add and every root removal. Reads and writes of the list
 * happen under a lock on this instance, and queries hand back new lists or arrays. Change events
 * are raised outside those locks, except RootDevicesReordered, which SortRootDevices raises while
 * AddRootDevice and RemoveDevice still hold the lock. Removal raises DeviceRemoved for a whole
 * subtree, children before parents, and removed devices are cleaned up only after those events
 * have run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// デバイスのリポジトリの基本となるレジストリのクラス。
	/// </summary>
	public class DeviceRepository : IDeviceRepository
	{
		/// <summary>
		/// ログ出力オブジェクト。
		/// </summary>
		private static readonly ILog Log = LogUtility.GetLogger
		(
			System.Reflection.MethodBase.GetCurrentMethod()
			.DeclaringType
		);

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public DeviceRepository()
		{
			RootDevices = new List<IDevice>();
		}

		/// <summary>
		/// ルートデバイスのリスト。
		/// </summary>
		private List<IDevice> RootDevices
		{
			get;
		}


		#region IDeviceRepository

		/// <summary>
		/// ルートデバイスのリスト。
		/// </summary>
		IEnumerable<IDevice> IDeviceRepository.RootDevices
		{
			get
			{
				lock ( this )
				{
					// Copies the list to an array under the lock and wraps it read-only, so the
					// caller gets a snapshot that later adds or removals do not change.
					return new ReadOnlyCollection<IDevice>
					(
						RootDevices.ToArray()
					);
				}
			}
		}


		#pragma warning disable 67

		/// <summary>
		/// ルートデバイスが追加されたときに送信される情報。
		/// </summary>
		public event EventHandler<DeviceRelatedEventArgs> RootDeviceAdded;

		/// <summary>
		/// デバイスが削除されたときに送信される情報。
		/// </summary>
		public event EventHandler<DeviceRelatedEventArgs> DeviceRemoved;

		/// <summary>
		/// デバイスが差し替えられたときに送信される情報。
		/// </summary>
		public event EventHandler<DeviceReplacedEventArgs> DeviceReplaced;

		/// <summary>
		/// ルートデバイスが並べ替えられた時に送信される情報。
		/// </summary>
		public event EventHandler RootDevicesReordered;

		#pragma warning restore 67


		/// <summary>
		/// 指定のタイプに合致するルートデバイスのリストを取得。
		/// </summary>
		/// <param name="deviceType">デバイスのタイプ。</param>
		/// <returns>IEnumerableインスタンス。</returns>
		IEnumerable<IDevice> IDeviceRepository.FindRootDevices
		(
			DeviceType deviceType
		)
		{
			lock ( this )
			{
				// Only the top-level list is filtered, so devices below a root are never matched
				// here; the caller gets a new list it may keep or change.
				List<IDevice> result = new List<IDevice>();
				foreach ( IDevice device in RootDevices )
				{
					if ( device.Type == deviceType )
					{
						result.Add( device );
					}
				}
				return result;
			}
		}

		/// <summary>
		/// 指定の条件に合致するルートデバイスのリストを取得。
		/// </summary>
		/// <param name="predicate">条件記法。引数としてIDeviceを取る。</param>
		/// <returns>IEnumerableインスタンス。</returns>
		IEnumerable<IDevice> IDeviceRepository.FindRootDevices
		(
			Func<IDevice, bool> predicate
		)
		{
			lock ( this )
			{
				List<IDevice> result = new List<IDevice>();
				foreach ( IDevice device in RootDevices )
				{
					// The predicate runs while the repository lock is held, so repository calls
					// from other threads wait until it has been checked against every root.
					if ( predicate( device ) )
					{
						result.Add( device );
					}
				}
				return result;
			}
		}

		/// <summary>
		/// 指定の条件に合致するデバイスのリストを取得。
		/// 中間ノードのデバイスが条件を満たしていなくとも、その子ノードを
		/// 調査するのでルートではないデバイスも結果に含まれる可能性がある。
		/// </summary>
		/// <param name="predicate">条件。引数としてIDeviceを取る。</param>
		/// <returns>IEnumerableインスタンス。</returns>
		IEnumerable<IDevice> IDeviceRepository.FindDevices
		(
			Func<IDevice, bool> predicate
		)
		{
			lock ( this )
			{
				List<IDevice> result = new List<IDevice>();
				foreach ( IDevice device in RootDevices )
				{
					// Matches from each root's tree are appended in root order, so the result
					// follows the sorted order of the roots.
					result.AddRange
					(
						TreeNodeUtility.Find( device, true, predicate )
					);
				}
				return result;
			}
		}

		/// <summary>
		/// 指定の条件に合致する最初のデバイスを取得。
		/// </summary>
		/// <param name="predicate">条件記法。引数としてIDeviceを取る。</param>
		/// <returns>見つかったIDeviceインスタンス。なければnull。</returns>
		IDevice IDeviceRepository.FindFirstDevice( Func<IDevice, bool> predicate )
		{
			lock ( this )
			{
				// Every root's tree is searched before the first match is taken, so a match under
				// an earlier root in sort order wins over any under later roots; null comes back
				// when nothing matches.
				List<IDevice> result = new List<IDevice>();
				foreach ( IDevice device in RootDevices )
				{
					result.AddRange
					(
						TreeNodeUtility.Find( device, true, predicate )
					);
				}
				return ( result.Count > 0 ) ? result[ 0 ] : null;
			}
		}

		/// <summary>
		/// ルートデバイスを追加。
		/// </summary>
		/// <param name="device">IDeviceインスタンス。</param>
		void IDeviceRepository.AddRootDevice( IDevice device )
		{
			if ( device == null )
			{
				throw new ArgumentNullException( "device" );
			}

			Log.InfoFormat( "Device={0}", device );

			lock ( this )
			{
				// Sorting right after the add keeps the type-then-address order; SortRootDevices
				// re-enters the lock already held here, so RootDevicesReordered is raised before
				// RootDeviceAdded below.
				RootDevices.Add( device );
				SortRootDevices();
			}

			RootDeviceAdded?.Invoke( this, new DeviceRelatedEventArgs( device ) );
		}

		/// <summary>
		/// Rcvの差し替え機能で使用する差し替え作業メソッド。
		/// </summary>
		/// <param name="index">デバイスのインデックス。</param>
		/// <param name="deviceToReplace">交換するデバイス。</param>
		/// <param name="containerDevice">交換されるデバイスを含んでいる親デバイス。</param>
		void IDeviceRepository.ReplaceDevice
		(
			int index,
			IDevice deviceToReplace,
			IDevice containerDevice
		)
		{
			if ( deviceToReplace == null )
			{
				throw new ArgumentNullException( "deviceToReplace" );
			}
			if ( containerDevice == null )
			{
				throw new ArgumentNullException( "containerDevice" );
			}

			Log.InfoFormat
			(
				"Index={0}, DeviceToReplace={1}, ContainerDevice={2}",
				index,
				deviceToReplace,
				containerDevice
			);

			IDevice deviceReplace = null;

			lock ( this )
			{
				// The old child is captured before it is overwritten so that it can be cleaned up
				// after DeviceReplaced handlers have seen the new device.
				deviceReplace = containerDevice.ChildDeviceAt( index );
				containerDevice.ReplaceChildDevice( index, deviceToReplace );
			}

			DeviceReplaced?.Invoke
			(
				this,
				new DeviceReplacedEventArgs( deviceToReplace )
			);

			CleanupUtility.Cleanup( deviceReplace );
		}

		/// <summary>
		/// 指定のデバイスを削除。
		/// </summary>
		/// <param name="device">IDeviceインスタンス。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		bool IDeviceRepository.RemoveDevice( IDevice device )
		{
			// Both overloads are explicit interface implementations, so this one reaches the other
			// through an IDeviceRepository cast, with cleanup switched on.
			return (this as IDeviceRepository).RemoveDevice( device, true );
		}
		
		/// <summary>
		/// 指定のデバイスを削除。
		/// </summary>
		/// <param name="device">IDeviceインスタンス。</param>
		/// <param name="cleanup">Cleanupメソッドを呼ぶかのフラグ。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		bool IDeviceRepository.RemoveDevice( IDevice device, bool cleanup )
		{
			if ( device == null )
			{
				// A null device is reported as a failed removal instead of throwing, unlike
				// AddRootDevice.
				return false;
			}

			Log.InfoFormat( "Device={0}", device );

			bool isRootDevice = false;

			lock ( this )
			{
				// Root membership decides the path: a root is taken out of this list directly,
				// while any other device has to detach itself from its parent.
				if ( RootDevices.Contains( device ) )
				{
					isRootDevice = true;
					RootDevices.Remove( device );
					SortRootDevices();
				}
			}

			bool isSucceeded = false;

			if ( isRootDevice ) // IDevice本体がルートデバイス
			{
				RaiseDeviceRemovedRecursively( device );
				isSucceeded = true;
			}
			else // IDeviceは子デバイス
			{
				// When a child device cannot detach itself, no DeviceRemoved events are raised, no
				// cleanup happens and false is returned.
				isSucceeded = device.RemoveFromParentDevice();
				if ( isSucceeded )
				{
					RaiseDeviceRemovedRecursively( device );
				}
			}

			// With cleanup false the device is still detached and announced as removed, but it is
			// not cleaned up.
			if ( isSucceeded && cleanup )
			{
				CleanupUtility.Cleanup( device );
			}

			return isSucceeded;
		}

		/// <summary>
		/// 全てのルートデバイスを削除。
		/// </summary>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		bool IDeviceRepository.RemoveAllRootDevices()
		{
			Log.InfoFormat( "" );

			List<IDevice> rootDevices = null;

			lock ( this )
			{
				// The roots are copied and the list cleared in one locked step, so the events and
				// cleanup below work on the copy without holding the lock.
				rootDevices = new List<IDevice>( RootDevices );
				RootDevices.Clear();
			}

			// DeviceRemoved events for every tree are raised before any device is cleaned up; no
			// RootDevicesReordered is raised here, and the result is always true.
			foreach ( IDevice device in rootDevices )
			{
				RaiseDeviceRemovedRecursively( device );
			}

			foreach ( IDevice device in rootDevices )
			{
				CleanupUtility.Cleanup( device );
			}

			return true;
		}

		#endregion


		#region private methods

		/// <summary>
		/// デバイスが削除された事を通知する情報を、
		/// 自分を含む全ての子デバイス分まで再帰的に発生させる。
		/// </summary>
		/// <param name="device">指定のデバイス。</param>
		private void RaiseDeviceRemovedRecursively( IDevice device )
		{
			// 子から先に発火させる。
			foreach ( IDevice childDevice in device.Children )
			{
				// Post-order recursion: for a root with children A and B, events fire for A's
				// subtree, then B's subtree, then the root itself.
				RaiseDeviceRemovedRecursively( childDevice );
			}
			// 子を発火させ終わったら親を発火させる。
			var handler = DeviceRemoved;
			// The event is copied to a local first so that a handler unsubscribing between the
			// null check and the call does not leave a null delegate to invoke.
			handler?.Invoke( this, new DeviceRelatedEventArgs( device ) );
		}

		#endregion
		
		
		/// <summary>
		/// ルートデバイスのリストをソートする。
		/// </summary>
		public void SortRootDevices()
		{
			// Monitor locks are reentrant, so this also works when called from AddRootDevice and
			// RemoveDevice, which already hold the lock; in those two cases the event below fires
			// while the caller's lock is still held.
			lock ( this )
			{
				InternalSortRootDevices();
			}
			
			RootDevicesReordered?.Invoke( this, EventArgs.Empty );
		}
		
		private void InternalSortRootDevices()
		{
			// List.Sort is not stable, so devices with equal type and equal address may change
			// places relative to each other on every sort.
			RootDevices.Sort( ( IDevice x, IDevice y ) =>
			{
				// DeviceTypeを比較。
				int deviceTypeCompareResult = x.Type.CompareTo( y.Type );
				if ( deviceTypeCompareResult != 0 )
				{
					return deviceTypeCompareResult;
				}

				// IPアドレスを比較。
				return CompareIPAddresses( x.IPAddress, y.IPAddress );
			} );
		}
		
		private static int CompareIPAddresses( IPAddress x, IPAddress y )
		{
			// 非常に稀なケースでしか起こらないが、取りうる値が少ない方が桁違いに速いので、
			// まず先にIPAddress.AddressFamilyのみで比較して、 2 個以上なら、下で IPAddress.GetAddressBytes 実施。
			int addressFamilyCompareResult = x.AddressFamily.CompareTo( y.AddressFamily );

			if ( addressFamilyCompareResult != 0 ) // xとyのAddressFamilyが異なる
			{
				return addressFamilyCompareResult;
			}
			// IPv6の座標比較等もあり得るので配列にしてIndexで比較させる
			// (IPAddress.GetAddressBytes は返却時に配列を生成するので、 IPAddress.AddressFamily に比べ、大幅にパフォーマンスが劣化する)
			else if ( x.AddressFamily == y.AddressFamily ) // xとyのAddressFamilyが等しい
			{
				byte[] bytesX = x.GetAddressBytes();
				byte[] bytesY = y.GetAddressBytes();
				// xとyのバイト数が異なった場合に備えて、短い方のバイト数を比較回数とする。
				int minimumLength = Math.Min( bytesX.Length, bytesY.Length );
				// Only the address bytes are compared, so two IPv6 addresses that differ only in
				// scope ID compare as equal and return 0.
				for ( int index = 0; index < minimumLength; ++index )
				{
					// バイト単位で比較する。
					int bytesCompareResult = bytesX[ index ].CompareTo( bytesY[ index ] );

					if ( bytesCompareResult != 0 ) // バイト単位の比較結果が等しくない。
					{
						return bytesCompareResult;
					}
				}
			}
			return 0;
		}
	}
}
