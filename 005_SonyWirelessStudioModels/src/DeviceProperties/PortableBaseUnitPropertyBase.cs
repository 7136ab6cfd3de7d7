/*
 * Base for device properties backed by a portable base unit: it keeps the unit's command interface
 * and exposes the base class's DeviceStatus as IPortableBaseUnitStatus. It also passes change
 * notifications from the status's CommonStatus object on to subclasses. StartObservingEvents
 * subscribes after the base class does, and StopObservingEvents unsubscribes before the base class
 * does. Each notification first goes through the ShouldHandle filter, and then the On hook runs
 * inside UpdateAndRaiseAllProperties.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class PortableBaseUnitPropertyBase : DevicePropertyBase<IPortableBaseUnitStatus>
    {
        public PortableBaseUnitPropertyBase(IConfiguration configuration, IPortableBaseUnitCommand pbCommand, IPortableBaseUnitStatus pbStatus)
            : base(configuration, pbStatus)
        {
            // Only the command is checked here; the configuration and status go straight to the
            // base constructor.
            if (pbCommand == null)
            {
                throw new ArgumentNullException("pbCommand");
            }
            this.PortableBaseUnitCommand = pbCommand;
        }

        protected IPortableBaseUnitCommand PortableBaseUnitCommand { get; }

        protected IPortableBaseUnitStatus PortableBaseUnitStatus
        {
            get { return this.DeviceStatus; }
        }

        protected override void StartObservingEvents()
        {
            base.StartObservingEvents();
            ObservePropertyChanged(PortableBaseUnitStatus.CommonStatus, PortableBaseUnitCommonStatus_PropertyChanged);
        }

        protected override void StopObservingEvents()
        {
            UnobservePropertyChanged(PortableBaseUnitStatus.CommonStatus, PortableBaseUnitCommonStatus_PropertyChanged);
            base.StopObservingEvents();
        }

        /// <summary>
        /// The default accepts every property name, so the hook sees all CommonStatus changes
        /// unless a subclass narrows this.
        /// </summary>
        protected virtual bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(String propertyName)
        {
            return true;
        }
        protected virtual void OnPortableBaseUnitCommonStatusPropertyChanged(String propertyName)
        { 
        }

        /// <summary>
        /// Names the filter rejects return early and never start an UpdateAndRaiseAllProperties
        /// batch.
        /// </summary>
        private void PortableBaseUnitCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(e.PropertyName) == false)
            {
                return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                OnPortableBaseUnitCommonStatusPropertyChanged(e.PropertyName);
            });
        }
    }
}
