/*
 * Checks both arguments and creates nothing if either is null. It then builds a load task for the
 * unit and settings, starts it, and returns that task to the caller.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks;

namespace Sony.WirelessStudio.Models
{
    class PortableBaseUnitSettingsLoader
    {
        public IAbortableTask<ITaskResult> Load(IPortableBaseUnitSettings pbSettings, IPortableBaseUnit portableBaseUnit)
        {
            if (pbSettings == null)
            {
                throw new ArgumentNullException("pbSettings");
            }

            if (portableBaseUnit == null)
            {
                throw new ArgumentNullException("portableBaseUnit");
            }

            var task = new LoadPortableBaseUnitSettingsTask(portableBaseUnit, pbSettings);

            // Started before it is returned, so the caller receives a task that is already
            // running.
            task.ExecuteAsync();

            return task;
        }
    }
}
