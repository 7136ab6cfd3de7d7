using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// Shows the virtual soundcard banner only while Dante is online and the soundcard is
	/// Unavailable, and removes it when Dante goes offline.
	/// </summary>
	public class DanteAlertUpdater : ICleanup
	{
		public DanteAlertUpdater()
		{
			_danteController = ServiceLocator.GetInstance<IDanteController>();
			_appAlertEditor  = ServiceLocator.GetInstance<IAppAlertEditor>();
		}

		public void Initialize()
		{
			// The flag records whether handlers were attached, so Cleanup only detaches what
			// Initialize attached. If Dante is not Available here, no events are handled even if it
			// becomes enabled later.
			_handlingEvents = _danteController.DanteSystemStatus == DanteSystemStatus.Available;

			if (_handlingEvents)
			{
				_danteController.OnlineChanged      += DanteController_OnlineChanged;
				_danteController.DVSAvailabilityChanged += DanteController_DVSAvailabilityChanged;
			}
		}

		public void Cleanup()
		{
			if (_handlingEvents)
			{
				_danteController.OnlineChanged      -= DanteController_OnlineChanged;
				_danteController.DVSAvailabilityChanged -= DanteController_DVSAvailabilityChanged;
			}
		}

		#region Private Method

		private void DanteController_OnlineChanged(object sender, GenericEventArgs<bool> e)
		{
			// Going online re-checks the current availability, because an Unavailable change
			// received while offline did not show the banner.
			if (e.Content)
			{
				if (_danteController.DVSAvailability == DanteVSAvailability.Unavailable)
				{
					_appAlertEditor.TurnOn(DeviceAlertType.DanteVSDisabled);
				}
			}
			else
			{
				// Offline uses Remove rather than TurnOff, so nothing about the banner is left
				// behind while offline.
				_appAlertEditor.Remove(DeviceAlertType.DanteVSDisabled);
			}
		}

		private void DanteController_DVSAvailabilityChanged(object sender, GenericEventArgs<DanteVSAvailability> e)
		{
			switch (e.Content)
			{
				case DanteVSAvailability.Available:
					_appAlertEditor.TurnOff(DeviceAlertType.DanteVSDisabled);
					break;

				case DanteVSAvailability.Unavailable:
					// A message is sent only on this transition. NotInstalled leaves
					// the banner as it is.
					ServiceLocator.GetInstance<INewsMessenger>().SendNow(MessageLogEventType.DanteNoDVS);
					// Availability changes while offline do not raise the banner. The online
					// handler raises it later if the state still applies.
					if (_danteController.Online)
					{
						_appAlertEditor.TurnOn(DeviceAlertType.DanteVSDisabled);
					}
					break;

				case DanteVSAvailability.NotInstalled:
					break;
			}
		}

		#endregion Private Method

		#region Private Field

		private readonly IDanteController _danteController;

		private readonly IAppAlertEditor _appAlertEditor;

		private bool _handlingEvents;

		#endregion Private Field
	}
}
