/*
 * Reports the status of the Dante Windows services listed in DanteFacilityKind. Statuses start as
 * NotInstalled and are recomputed on a thread-pool thread by StartChecking. That method snapshots
 * the current values, resets every kind to NotInstalled, scans the installed services, logs any
 * kind whose status changed, and then calls the completion callback outside the lock.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.ServiceProcess;
using System.Threading.Tasks;
using Log = log4net.ILog;

namespace Sony.WirelessStudio.Models
{
	internal class DanteFacilityChecker : IDanteFacilityChecker
	{
		private readonly object _sync = new object();
		/// <summary>
		/// Has one entry per DanteFacilityKind, in enum order. Entries are replaced in place, never
		/// reordered, so LogChangedStatuses can compare the snapshot with the list by index.
		/// </summary>
		private readonly List<Tuple<DanteFacilityKind, DanteFacilityStatus>> _facilityStatuses = new List<Tuple<DanteFacilityKind, DanteFacilityStatus>>();

		private static readonly Log Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public DanteFacilityChecker()
		{
			foreach (DanteFacilityKind kind in Enum.GetValues(typeof(DanteFacilityKind)))
			{
				_facilityStatuses.Add(new Tuple<DanteFacilityKind, DanteFacilityStatus>(kind, DanteFacilityStatus.NotInstalled));
			}
		}

		private void InitStatuses()
		{
			int count = _facilityStatuses.Count;
			for (int i = 0; i < count; i++)
			{
				// Tuples are immutable, so a status change means replacing the whole entry.
				_facilityStatuses[i] = new Tuple<DanteFacilityKind, DanteFacilityStatus>(_facilityStatuses[i].Item1, DanteFacilityStatus.NotInstalled);
			}
		}

		public DanteFacilityStatus GetFacilityStatus(DanteFacilityKind kind)
		{
			lock (_sync)
			{
				int index = _facilityStatuses.FindIndex(x => x.Item1 == kind);
				if (index == -1)
					throw new ArgumentException("Invalid DanteFacilityKind", nameof(kind));
				return _facilityStatuses[index].Item2;
			}
		}

		private void SetFacilityStatus(DanteFacilityKind kind, DanteFacilityStatus status)
		{
			lock (_sync)
			{
				int index = _facilityStatuses.FindIndex(x => x.Item1 == kind);
				if (index == -1)
					throw new ArgumentException("Invalid DanteFacilityKind", nameof(kind));

				var oldKindStatus = _facilityStatuses[index];
				if (oldKindStatus.Item2 != status)
				{
					_facilityStatuses[index] = new Tuple<DanteFacilityKind, DanteFacilityStatus>(oldKindStatus.Item1, status);
				}
			}
		}

		private void SetFacilityStatus(DanteFacilityKind kind, ServiceController service)
		{
			// Any state other than Running, including pending states, counts as Installed (not running).
			SetFacilityStatus(kind, (service.Status == ServiceControllerStatus.Running) ? DanteFacilityStatus.Running : DanteFacilityStatus.Installed);
		}

		public void StartChecking(Action completion)
		{
			Task.Run(() =>
			{
				lock (_sync)
				{
					var prevStatuses = new Tuple<DanteFacilityKind, DanteFacilityStatus>[_facilityStatuses.Count];
					_facilityStatuses.CopyTo(prevStatuses);

					// The reset comes before the scan, so a service that has disappeared since the
					// last check reads NotInstalled.
					InitStatuses();
					CheckFacilityStatuses();

					LogChangedStatuses(prevStatuses);
				}
				// The completion is called after the lock is released, so it can call
				// GetFacilityStatus without waiting on this check.
				completion();
			});
		}

		private void CheckFacilityStatuses()
		{
			try
			{
				var services = ServiceController.GetServices();
				foreach (var service in services)
				{
					// A service is recognised only when both its service name and its display name
					// match exactly.
					if ((service.ServiceName == "conmon") && (service.DisplayName == "Dante Control and Monitoring"))
					{
						SetFacilityStatus(DanteFacilityKind.ControlAndMonitoring, service);
					}
					else if ((service.ServiceName == "DanteDiscovery") && (service.DisplayName == "Dante Discovery"))
					{
						SetFacilityStatus(DanteFacilityKind.Discovery, service);
					}
					else if ((service.ServiceName == "dvs.manager") && (service.DisplayName == "Dante Virtual Soundcard Manager"))
					{
						SetFacilityStatus(DanteFacilityKind.VirtualSoundcard, service);
					}
				}
			}
			catch (Exception ex)
			{
				// If the service query throws, the error is logged and every kind stays
				// NotInstalled from the reset.
				Log.Error(ex.Message ?? "");
			}
		}

		private void LogChangedStatuses(IList<Tuple<DanteFacilityKind, DanteFacilityStatus>> originalStatuses)
		{
			// The nested lock is allowed because Monitor locks are re-entrant on the same thread.
			lock (_sync)
			{
				int count = originalStatuses.Count;
				for (int i = 0; i < count; i++)
				{
					var newStatus = _facilityStatuses[i].Item2;
					if (originalStatuses[i].Item2 != newStatus)
					{
						Log.Info($"{_facilityStatuses[i].Item1}: {newStatus}");
					}
				}
			}
		}
	}
}
