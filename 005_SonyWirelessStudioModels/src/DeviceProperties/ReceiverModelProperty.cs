/*
 * Device-model property for a receiver. SetValue checks the requested model, asks the engine to
 * switch, and then writes DeviceModel into the receiver status. The available models come from the
 * receiver configuration provider, filtered by whether the receiver is mountable. A simuke data
 * context built from the current model's receiver type is created at initialization and rebuilt
 * whenever the value changes. Consumers learn of it through DataContextChanged, which
 * RaiseAllPropertiesChanged fires when "SimukeDataContext" is among the changed names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class ReceiverModelProperty : Ex.DeviceModelProperty<IReceiverContext>, IDevicePropertyEditor<DeviceModel>, IDevicePropertyEditor<IDeviceModelInfo>, IChannelPlanDataContextProvider<IChannelPlanSimukeDataContext>
    {
        /// <summary>
        /// Read and written only through SimukeDataContext, which takes lock(this).
        /// </summary>
        private IChannelPlanSimukeDataContext simukeDataContext;

        /// <summary>
        /// Resolves the configuration provider through ServiceLocator and delegates to the full
        /// constructor.
        /// </summary>
        public ReceiverModelProperty(IReceiverContext receiverContext, Boolean isMountable, IChannelPlanDataProvider channelPlanDataProvider)
            : this(receiverContext, isMountable, channelPlanDataProvider, ServiceLocator.GetInstance<IReceiverConfigurationProvider>())
        {
        }

        public ReceiverModelProperty(IReceiverContext receiverContext, Boolean isMountable, IChannelPlanDataProvider channelPlanDataProvider, IReceiverConfigurationProvider receiverConfigProvider)
            : base(receiverContext, RXPropertyIDs.Model)
        {
            if (channelPlanDataProvider == null)
            {
                throw new ArgumentNullException("channelPlanDataProvider");
            }
            if (receiverConfigProvider == null)
            {
                throw new ArgumentNullException("receiverConfigProvider");
            }

            this.IsMountable = isMountable;
            this.ChannelPlanDataProvider = channelPlanDataProvider;
            this.ReceiverConfigurationProvider = receiverConfigProvider;
        }

        private IReceiverConfigurationProvider ReceiverConfigurationProvider { get; }
        private Boolean IsMountable { get; }

        private IChannelPlanDataProvider ChannelPlanDataProvider { get; }

        /// <summary>
        /// The first context is built after base initialization, and its dirty mark is cleared so
        /// it is not reported as a change.
        /// </summary>
        protected override void InternalInitialize()
        {
            base.InternalInitialize();
            this.UpdateSimukeDataContext();

            this.ClearPropertiesDirty();
        }

        /// <summary>
        /// An unchanged model returns without calling the engine. An unavailable model throws
        /// ArgumentException. The engine call runs under the lock, but the status is updated after
        /// the lock is released.
        /// </summary>
        public void SetValue(DeviceModel value)
        {
            lock (this)
            {
                if (this.DeviceContext.Status.DeviceModel == value)
                {
                    return;
                }

                if (this.DeviceModelIsAvailable(value) == false)
                {
                    throw new System.ArgumentException("The value is not available");
                }

                this.Engine.ChangeModel(this.DeviceContext.CoreDeviceHandle, value);
            }
            this.DeviceContext.Status.DeviceModel = value;
        }

        /// <summary>
        /// Uses only the model type, so it follows the same checks as the DeviceModel overload. A
        /// null argument throws NullReferenceException.
        /// </summary>
        public void SetValue(IDeviceModelInfo value)
        {
            this.SetValue(value.Type);
        }

        public IChannelPlanSimukeDataContext RequestDataContext()
        {
            return this.SimukeDataContext;
        }

        public event EventHandler DataContextChanged;

        protected override void OnValueChanged()
        {
            UpdateSimukeDataContext();
        }

        /// <summary>
        /// Copies the provider's sequence into a new list on each call.
        /// </summary>
        protected override List<IDeviceModelInfo> CreateAvailableValues()
        {
            var ret = new List<IDeviceModelInfo>();

            foreach (var value in this.ReceiverConfigurationProvider.CreateAvailableDeviceModelInfos(this.IsMountable))
            {
                ret.Add(value);
            }

            return ret;
        }

        private IChannelPlanSimukeDataContext SimukeDataContext
        {
            get
            {
                lock (this)
                {
                    return simukeDataContext;
                }
            }
            // The != compares interface references, and each CreateSimukeDataContext call returns
            // a new object, so every update marks the property dirty.
            set
            {
                lock (this)
                {
                    if (this.simukeDataContext != value)
                    {
                        this.simukeDataContext = value;
                        this.MakePropertyDirty("SimukeDataContext");
                    }
                }
            }
        }

        /// <summary>
        /// The model is mapped to a channel-plan receiver type, and only simuke infos for that type
        /// are offered.
        /// </summary>
        private IChannelPlanSimukeDataContext CreateSimukeDataContext()
        {
            var receiverType = ChannelPlanReceiverTypeUtility.FromDeviceModel(this.DeviceContext.Status.DeviceModel);
            return new ChannelPlanSimukeDataContext(ChannelPlanDataProvider.GetAvailableSimukeInfos(receiverType));
        }

        private void UpdateSimukeDataContext()
        {
            this.SimukeDataContext = CreateSimukeDataContext();
        }

        /// <summary>
        /// DataContextChanged fires after the base class has raised the batch, and only if the
        /// context was among the dirty names.
        /// </summary>
        protected override void RaiseAllPropertiesChanged(String[] changedPropertyNames)
        {
            base.RaiseAllPropertiesChanged(changedPropertyNames);

            if (changedPropertyNames.Contains("SimukeDataContext"))
            {
                if (DataContextChanged != null)
                {
                    DataContextChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
