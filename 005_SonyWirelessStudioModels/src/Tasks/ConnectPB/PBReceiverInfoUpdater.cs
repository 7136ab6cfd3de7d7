/*
 * Asks the portable base unit to refresh its receiver information, then blocks until the engine
 * reports a configuration change for that unit, an abort is seen, or about three seconds pass. The
 * constructor subscribes to the engine's device-update event, whose handler sets a flag under a
 * lock, and Execute clears that flag before sending the request and then polls it. Cleanup must be
 * called to detach the handler from the engine.
 */
using GalaSoft.MvvmLight;
using log4net;
using System;
using System.Reflection;
using System.Threading;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using IPortableBaseUnit = Sony.WirelessStudio.Models.Internal.IPortableBaseUnit;

namespace Sony.WirelessStudio.Models.Tasks.ConnectPB
{
	/// <summary>
	/// PB のレシーバー情報を更新するクラスです。
	/// </summary>
	internal class PBReceiverInfoUpdater : ICleanup, IAbortable
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// PB 構成の更新を表す更新情報マスク
		/// </summary>
		private const int PBConfigurationUpdateMask = 0x10000;

		#region props
		private IPortableBaseUnit PortableBaseUnit { get; }

		private IEngine Engine { get; }

		public bool PBConfigurationChanged
		{
			get
			{
				lock (this)
				{
					return pbConfigurationChanged;
				}
			}
			set
			{
				lock (this)
				{
					if (pbConfigurationChanged != value)
					{
						pbConfigurationChanged = value;
					}
				}
			}
		}

		private bool pbConfigurationChanged = false;

		private bool _aborted;
		private readonly object _sync = new object();
		#endregion

		#region constructors
		public PBReceiverInfoUpdater(IPortableBaseUnit portableBaseUnit, IEngine engine)
		{
			if (null == portableBaseUnit)
			{
				throw new ArgumentNullException(nameof(portableBaseUnit));
			}

			if (null == engine)
			{
				throw new ArgumentNullException(nameof(engine));
			}

			//プロパティに設定
			PortableBaseUnit = portableBaseUnit;
			Engine = engine;

			//ハンドル登録
			Engine.DeviceUpdatedAlmostAll += Engine_DeviceUpdatedAlmostAll;
		}
		#endregion

		#region public functions

		/// <summary>
		/// 
		/// レシーバー情報の取得要求
		/// 
		/// </summary>
		/// <returns>
		/// <para>
		/// 取得要求が正常に終了すると true を返します
		/// </para>
		/// 
		/// <para>
		/// 取得要求が異常に終了するか、中断されると false を返します
		/// </para>
		/// </returns>
		public bool Execute()
		{
			if (IsAborted)
			{
				return false;
			}

			// The flag is cleared before the request so that a change notification left over from
			// an earlier run cannot end this run's wait early.
			PBConfigurationChanged = false;

			if (!PortableBaseUnit.UpdateReceiverInfo())
			{
				Log.Warn("IPortableBaseUnit.UpdateReceiverInfo failed");
				return false;
			}

			WaitUntilPBConfigurationChanged();

			if (IsAborted)
			{
				return false;
			}

			return true;
		}
		#endregion

		#region private functions

		/// <summary>
		/// PB の構成情報が更新されるまで待つメソッドです。
		/// </summary>
		private void WaitUntilPBConfigurationChanged()
		{
			// The loop polls 60 times with a 50 ms sleep between polls, so it waits about 3
			// seconds before it logs "Timeout".
			for (var i = 0; i < 60; ++i)
			{
				if (IsAborted)
				{
					return;
				}

				if (PBConfigurationChanged)
				{
					return;
				}

				Thread.Sleep(50);
			}

			Log.Warn("Timeout");
		}

		#endregion

		#region events

		/// <summary>
		/// PB 構成が更新されたか確認し、更新した旨を <see cref="PBReceiverInfoUpdater.PBConfigurationChanged"/> セットするメソッドです。
		/// </summary>
		private void Engine_DeviceUpdatedAlmostAll(object sender, EngineDeviceUpdatedAlmostAllEventArgs e)
		{
			// Only updates for this unit's core device handle that have bit 0x10000 set count. For
			// example, a mask of 0x10004 sets the flag and a mask of 0x0004 does not.
			if (e.Handle == PortableBaseUnit.CoreDeviceHandle &&
			    (e.UpdateInfoMask & PBConfigurationUpdateMask) == PBConfigurationUpdateMask)
			{
				PBConfigurationChanged = true;
			}
		}
		#endregion

		#region IAbortable members

		public void Abort()
		{
			IsAborted = true;
		}

		/// <summary>
		/// Abort is one-way: the setter only ever stores true, so after Abort every later Execute
		/// call returns false at once.
		/// </summary>
		public bool IsAborted
		{
			get { lock (_sync) return _aborted; }
			private set { lock (_sync) _aborted = true; }
		}

		#endregion

		public void Cleanup()
		{
			Engine.DeviceUpdatedAlmostAll -= Engine_DeviceUpdatedAlmostAll;
		}
	}
}
