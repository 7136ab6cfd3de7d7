/*
 * Hands out one DanteDevice per Dante id. Entries are held by weak reference, so a device lives
 * only while some caller still holds it, and dead entries are pruned under the lock on every
 * GetDevice call before the lookup.
 */
using System;
using System.Collections.Generic;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Log = log4net.ILog;

namespace Sony.WirelessStudio.Models
{
	internal class DanteDeviceManager : IDanteDeviceProvider
	{
		private readonly object _sync = new object();

		private readonly List<WeakReference<DanteDevice>> _devices = new List<WeakReference<DanteDevice>>();

		public DanteDeviceManager()
		{
		}

		public IDanteDevice GetDevice(string id)
		{
			if (id == null) throw new ArgumentNullException(nameof(id));
			if (id == string.Empty) throw new ArgumentException("Empty dante id", nameof(id));

			lock (_sync)
			{
				ClearUnreferencedObjects();

				foreach (var wr in _devices)
				{
					if (wr.TryGetTarget(out var dev))
					{
						if (dev.Id == id)
						{
							// The first live device with a matching id is returned. A device whose
							// target was collected is replaced by a new instance on the next
							// request.
							return dev;
						}
					}
				}

				var newDevice = new DanteDevice(id);
				var newWr = new WeakReference<DanteDevice>(newDevice);
				_devices.Add(newWr);

				return newDevice;
			}
		}

		private void ClearUnreferencedObjects()
		{
			// Each pass removes one collected entry and rescans from the start. For example, three
			// dead entries take four passes, the last finding none.
			while (RemoveFirstUnreferencedObject())
			{
			}
		}

		private bool RemoveFirstUnreferencedObject()
		{
			int firstUnreferencedObjectIndex = -1;
			int count = _devices.Count;
			for (int i = 0; i < count; i++)
			{
				if (!_devices[i].TryGetTarget(out var dev))
				{
					firstUnreferencedObjectIndex = i;
					break;
				}
			}
			if (firstUnreferencedObjectIndex != -1)
			{
				_devices.RemoveAt(firstUnreferencedObjectIndex);
				return true;
			}

			return false;
		}
	}
}
