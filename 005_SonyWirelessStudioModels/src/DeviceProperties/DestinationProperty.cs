/*
 * Presents a receiver's destination setting as a selectable device property in three forms: a
 * channel-plan entry, a DestinationInfo and a bare DestinationCode. The entry list comes from the
 * simuke data context provider and is copied in order into the available values. Value is then
 * chosen from the receiver status code, falling back to a default. Whenever Value changes, the
 * band-block and band data contexts are rebuilt for the new code, and DataContextChanged is raised
 * when either context was marked dirty. Status changes to RunningMode or DestinationCode, and
 * provider context changes, rerun this chain inside UpdateAndRaiseAllProperties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
	internal class DestinationProperty : DevicePropertyBase, ISelectableDeviceProperty<IChannelPlanSimuke>, IDeviceProperty<IChannelPlanSimuke>, IDeviceProperty, ISelectableDeviceProperty<DestinationInfo>, IDeviceProperty<DestinationInfo>, IDeviceProperty<DestinationCode>, IDevicePropertyEditor<DestinationCode>, IDevicePropertyEditor<IChannelPlanSimuke>, IDevicePropertyEditor<DestinationInfo>, IChannelPlanDataContextProvider<IChannelPlanBandBlockDataContext>, IChannelPlanDataContextProvider<IChannelPlanBandDataContext>
	{
		/// <summary>
		/// All four dependencies are required. The lists start empty and _value starts as
		/// InvalidValue; nothing is loaded and no events are observed until InternalInitialize
		/// runs.
		/// </summary>
		public DestinationProperty(IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IChannelPlanDataContextProvider<IChannelPlanSimukeDataContext> simukeDataContextProvider, IConfiguration configuration) : base(RXPropertyIDs.Destination)
		{
			if (receiverCommand == null)
			{
				throw new ArgumentNullException("receiverCommand");
			}
			if (receiverStatus == null)
			{
				throw new ArgumentNullException("receiverStatus");
			}
			if (simukeDataContextProvider == null)
			{
				throw new ArgumentNullException("simukeDataContextProvider");
			}
			if (configuration == null)
			{
				throw new ArgumentNullException("configuration");
			}
			this.Configuration = configuration;
			this.ReceiverCommand = receiverCommand;
			this.ReceiverStatus = receiverStatus;
            this.SimukeDataContextProvider = simukeDataContextProvider;
			this.ChannelPlanSimukeInfos = new List<ChannelPlanSimukeInfo>();
			this.InternalAvailableValues = new List<IChannelPlanSimuke>();
		}

		private IConfiguration Configuration { get; }

		private IReceiverCommand ReceiverCommand { get; }

		private IReceiverStatus ReceiverStatus { get; }

		private IChannelPlanDataContextProvider<IChannelPlanSimukeDataContext> SimukeDataContextProvider { get; }

		protected override void InternalInitialize()
		{
			base.InternalInitialize();
			// Order matters: the simuke infos must be loaded (which fills the available values and
			// picks Value) before the band contexts are built, because both are created from
			// Value.Code.
			UpdateEnabled();
			UpdateChannelPlanSimukeInfos();
			UpdateBandBlockDataContext();
			UpdateBandDataContext();
			// Drops the dirty marks left by the initial fill.
			ClearPropertiesDirty();
			// Subscriptions are made only after the initial state is complete, so a handler never
			// sees half-built lists.
			PropertyChangedEventHelper.Observe(this.ReceiverStatus, new PropertyChangedEventHandler(ReceiverStatus_PropertyChanged));
			this.SimukeDataContextProvider.DataContextChanged += SimukeDataContextProvider_DataContextChanged;
		}

		public override void Cleanup()
		{
			// Undoes both subscriptions made in InternalInitialize before the base cleanup.
			PropertyChangedEventHelper.Unobserve(this.ReceiverStatus, new PropertyChangedEventHandler(ReceiverStatus_PropertyChanged));
			this.SimukeDataContextProvider.DataContextChanged -= SimukeDataContextProvider_DataContextChanged;
			base.Cleanup();
		}

		public IChannelPlanSimuke Value
		{
			get
			{
				// Reads lock on the instance, the same monitor used by the list and context
				// accessors.
				Monitor.Enter(this);
				IChannelPlanSimuke value;
				try
				{
					value = this._value;
				}
				finally
				{
					Monitor.Exit(this);
				}
				return value;
			}
			private set
			{
				// Equality is by Code only, so an entry with the same code but a different name
				// does not replace the stored one. OnValueChanging runs before the store so it
				// sees the new code, and OnValueChanged runs after it so the contexts are built
				// for the stored value.
				if (!DestinationProperty.ValuesEqual(this._value, value))
				{
					this.OnValueChanging(this._value, value);
					this._value = value;
					base.MakePropertyDirty("Value");
					this.OnValueChanged();
				}
			}
		}

		DestinationInfo IDeviceProperty<DestinationInfo>.Value
		{
			get
			{
				// Builds a new DestinationInfo on every read.
				return DestinationProperty.ValueToDestinationInfo(this.Value);
			}
		}

		DestinationCode IDeviceProperty<DestinationCode>.Value
		{
			get
			{
				return this.Value.Code;
			}
		}

		public IEnumerable<IChannelPlanSimuke> AvailableValues
		{
			get
			{
				Monitor.Enter(this);
				IEnumerable<IChannelPlanSimuke> enumerable;
				try
				{
					// Returns an array copy so callers can enumerate without holding the lock
					// while the list is refilled.
					enumerable = this.InternalAvailableValues.ToArray<IChannelPlanSimuke>();
				}
				finally
				{
					Monitor.Exit(this);
				}
				return enumerable;
			}
		}

		private List<ChannelPlanSimukeInfo> ChannelPlanSimukeInfos { get; }

		private List<IChannelPlanSimuke> InternalAvailableValues { get; }

		IEnumerable<DestinationInfo> ISelectableDeviceProperty<DestinationInfo>.AvailableValues
		{
			get
			{
				IReadOnlyCollection<DestinationInfo> list;
				Monitor.Enter(this);
				try
				{
					// Built lazily and cached; UpdateAvailableValues resets the cache to null
					// whenever the list really changes.
					if (this.ReadOnlyAvailableDestinationInfos == null)
					{
						List<DestinationInfo> list2 = new List<DestinationInfo>();
						using (IEnumerator<IChannelPlanSimuke> enumerator = this.InternalAvailableValues.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								IChannelPlanSimuke value = enumerator.Current;
								list2.Add(DestinationProperty.ValueToDestinationInfo(value));
							}
						}
						this.ReadOnlyAvailableDestinationInfos = list2.AsReadOnly();
					}
					list = this.ReadOnlyAvailableDestinationInfos;
				}
				finally
				{
					Monitor.Exit(this);
				}
				return list;
			}
		}

		protected IReadOnlyCollection<DestinationInfo> ReadOnlyAvailableDestinationInfos { get; set; }

		/// <summary>
		/// Codes not in AvailableValues are ignored. The status code is written only when the
		/// DESTINATION command reports success, and it is the later "DestinationCode" status change
		/// that runs UpdateValue.
		/// </summary>
		public void SetValue(DestinationCode value)
		{
			if (!this.ValueIsAvailable(value))
			{
				return;
			}
			if (!this.ReceiverCommand.DESTINATION(value))
			{
				return;
			}
			this.ReceiverStatus.DestinationCode = value;
		}

		public void SetValue(IChannelPlanSimuke value)
		{
			// Only the code is used; the entry's other data plays no part.
			this.SetValue(value.Code);
		}

		public void SetValue(DestinationInfo value)
		{
			this.SetValue(value.Code);
		}

		IChannelPlanBandBlockDataContext IChannelPlanDataContextProvider<IChannelPlanBandBlockDataContext>.RequestDataContext()
		{
			// Returns the cached context; it is rebuilt only by UpdateBandBlockDataContext.
			return this.BandBlockDataContext;
		}

		IChannelPlanBandDataContext IChannelPlanDataContextProvider<IChannelPlanBandDataContext>.RequestDataContext()
		{
			return this.BandDataContext;
		}

		public event EventHandler DataContextChanged;

		/// <summary>
		/// Value is chosen in three steps. First, InvalidValue when the list is empty. Second, the
		/// entry matching the status code. Third, the default entry. For example, with codes [A, B,
		/// C] and status code B, Value is B; with status code D, the default index is used, and the
		/// first entry if that index is -1.
		/// </summary>
		private void UpdateValue()
		{
			if (this.InternalAvailableValues.Count == 0)
			{
				this.Value = DestinationProperty.InvalidValue;
				return;
			}
			int num = this.InternalAvailableValues.FindIndex((IChannelPlanSimuke x) => x.Code == this.ReceiverStatus.DestinationCode);
			if (num != -1)
			{
				this.Value = this.InternalAvailableValues[num];
				return;
			}
			// The index comes from ChannelPlanSimukeInfos but is used on InternalAvailableValues;
			// this works because CreateAvailableValues copies the infos in the same order.
			num = this.GetDefaultValueIndex();
			if (num == -1)
			{
				this.Value = this.InternalAvailableValues[0];
				return;
			}
			this.Value = this.InternalAvailableValues[num];
		}

		/// <summary>
		/// In China the Code6 entry is preferred when present. Otherwise the position of the lowest
		/// Index is returned, and ties keep the earliest position because the comparison is strict.
		/// For example, Index values [3, 1, 1] give position 1. The result is -1 for an empty list
		/// or when every Index equals int.MaxValue.
		/// </summary>
		private int GetDefaultValueIndex()
		{
			int defaultIndex = -1;
			if (this.Configuration.Location == Location.China)
			{
				defaultIndex = this.ChannelPlanSimukeInfos.FindIndex((ChannelPlanSimukeInfo x) => x.Code == DestinationCode.Code6);
			}
			if (defaultIndex == -1)
			{
				int lowestIndex = int.MaxValue;
				int position = 0;
				foreach (ChannelPlanSimukeInfo channelPlanSimukeInfo in this.ChannelPlanSimukeInfos)
				{
					if (channelPlanSimukeInfo.Index < lowestIndex)
					{
						lowestIndex = channelPlanSimukeInfo.Index;
						defaultIndex = position;
					}
					position++;
				}
			}
			return defaultIndex;
		}

		private void OnValueChanging(IChannelPlanSimuke currentValue, IChannelPlanSimuke newValue)
		{
			// Only in online mode is the new code sent to the receiver, and the command's result
			// is not checked here.
			if (this.ReceiverStatus.RunningMode == RunningMode.Online)
			{
				this.ReceiverCommand.DESTINATION(newValue.Code);
			}
		}

		private void OnValueChanged()
		{
			// Both contexts depend on Value.Code, so they are rebuilt after every real change.
			this.UpdateBandBlockDataContext();
			this.UpdateBandDataContext();
		}

		private static bool ValuesEqual(IChannelPlanSimuke value1, IChannelPlanSimuke value2)
		{
			return value1.Code == value2.Code;
		}

		private static DestinationInfo ValueToDestinationInfo(IChannelPlanSimuke value)
		{
			return new DestinationInfo(value.Code, value.Name);
		}

		/// <summary>
		/// Each ChannelPlanSimukeInfo is itself used as an IChannelPlanSimuke, so list positions
		/// match the info list.
		/// </summary>
		private List<IChannelPlanSimuke> CreateAvailableValues()
		{
			List<IChannelPlanSimuke> list = new List<IChannelPlanSimuke>();
			foreach (ChannelPlanSimukeInfo item in this.ChannelPlanSimukeInfos)
			{
				list.Add(item);
			}
			return list;
		}

		private void UpdateAvailableValues()
		{
			List<IChannelPlanSimuke> list = this.CreateAvailableValues();
			// When the codes match position by position, nothing is replaced and UpdateValue is
			// not run, so Value keeps its current entry.
			if (!this.ValueCollectionsEqual(list, this.InternalAvailableValues))
			{
				this.InternalAvailableValues.Clear();
				this.InternalAvailableValues.AddRange(list);
				// Clears the DestinationInfo cache so the next read rebuilds it from the new list.
				this.ReadOnlyAvailableDestinationInfos = null;
				base.MakePropertyDirty("AvailableValues");
				this.OnAvailableValuesChanged();
			}
		}

		private void OnAvailableValuesChanged()
		{
			this.UpdateValue();
		}

		/// <summary>
		/// Order-sensitive: the same codes in another order count as different.
		/// </summary>
		private bool ValueCollectionsEqual(IList<IChannelPlanSimuke> c1, IList<IChannelPlanSimuke> c2)
		{
			if (c1.Count != c2.Count)
			{
				return false;
			}
			for (int i = 0; i < c1.Count; i++)
			{
				if (!DestinationProperty.ValuesEqual(c1[i], c2[i]))
				{
					return false;
				}
			}
			return true;
		}

		protected bool ValueIsAvailable(DestinationCode value)
		{
			// Goes through the locked AvailableValues copy, not the internal list.
			foreach (IChannelPlanSimuke channelPlanSimuke in this.AvailableValues)
			{
				if (channelPlanSimuke.Code == value)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Each call refills from the provider's current context and always cascades into
		/// UpdateAvailableValues.
		/// </summary>
		private void UpdateChannelPlanSimukeInfos()
		{
			this.ChannelPlanSimukeInfos.Clear();
			IChannelPlanSimukeDataContext channelPlanSimukeDataContext = this.SimukeDataContextProvider.RequestDataContext();
			this.ChannelPlanSimukeInfos.AddRange(channelPlanSimukeDataContext.AvailableSimukeInfos);
			this.OnChannelPlanSimukeInfosChanged();
		}

		private void OnChannelPlanSimukeInfosChanged()
		{
			this.UpdateAvailableValues();
		}

		private IChannelPlanBandBlockDataContext BandBlockDataContext
		{
			get
			{
				Monitor.Enter(this);
				IChannelPlanBandBlockDataContext result;
				try
				{
					result = this.bandBlockDataContext;
				}
				finally
				{
					Monitor.Exit(this);
				}
				return result;
			}
			set
			{
				Monitor.Enter(this);
				try
				{
					// Reference comparison; because each update creates a new context, it is
					// normally marked dirty.
					if (this.bandBlockDataContext != value)
					{
						this.bandBlockDataContext = value;
						base.MakePropertyDirty("BandBlockDataContext");
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		private IChannelPlanBandBlockDataContext CreateBandBlockDataContext()
		{
			IChannelPlanSimukeDataContext channelPlanSimukeDataContext = this.SimukeDataContextProvider.RequestDataContext();
			// Built for the current Value, which is InvalidValue's code when no entries are
			// available.
			return channelPlanSimukeDataContext.CreateBandBlockDataContext(this.Value.Code);
		}

		private void UpdateBandBlockDataContext()
		{
			this.BandBlockDataContext = this.CreateBandBlockDataContext();
		}

		private IChannelPlanBandDataContext BandDataContext
		{
			get
			{
				Monitor.Enter(this);
				IChannelPlanBandDataContext result;
				try
				{
					result = this.bandDataContext;
				}
				finally
				{
					Monitor.Exit(this);
				}
				return result;
			}
			set
			{
				Monitor.Enter(this);
				try
				{
					if (this.bandDataContext != value)
					{
						this.bandDataContext = value;
						base.MakePropertyDirty("BandDataContext");
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		private IChannelPlanBandDataContext CreateBandDataContext()
		{
			IChannelPlanSimukeDataContext channelPlanSimukeDataContext = this.SimukeDataContextProvider.RequestDataContext();
			return channelPlanSimukeDataContext.CreateBandDataContext(this.Value.Code);
		}

		private void UpdateBandDataContext()
		{
			this.BandDataContext = this.CreateBandDataContext();
		}

		protected override bool CheckEnabled()
		{
			// The destination can be edited only while the receiver is not online.
			return this.ReceiverStatus.RunningMode != RunningMode.Online;
		}

		protected override void RaiseAllPropertiesChanged(string[] changedPropertyNames)
		{
			base.RaiseAllPropertiesChanged(changedPropertyNames);
			// DataContextChanged is raised after the base notifications, and only when a context
			// was marked dirty in this batch.
			if (changedPropertyNames.Contains("BandBlockDataContext") || changedPropertyNames.Contains("BandDataContext"))
			{
				EventHandler dataContextChanged = this.DataContextChanged;
				if (dataContextChanged == null)
				{
					return;
				}
				dataContextChanged(this, EventArgs.Empty);
			}
		}

		private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			string propertyName = e.PropertyName;
			// Other status properties are ignored before any update work starts.
			if (propertyName != "RunningMode" && propertyName != "DestinationCode")
			{
				return;
			}
			this.UpdateAndRaiseAllProperties(delegate()
			{
				string propertyName2 = e.PropertyName;
				// A RunningMode change only refreshes Enabled; a DestinationCode change reselects
				// Value, which rebuilds the contexts only if the code really changed.
				if (propertyName2 == "RunningMode")
				{
					this.UpdateEnabled();
					return;
				}
				if (!(propertyName2 == "DestinationCode"))
				{
					return;
				}
				this.UpdateValue();
			});
		}

		private void SimukeDataContextProvider_DataContextChanged(object sender, EventArgs e)
		{
            // Both contexts are rebuilt unconditionally, because the provider's context may have
            // changed while Value kept the same code and so did not trigger OnValueChanged.
            this.UpdateAndRaiseAllProperties(delegate ()
            {
                UpdateChannelPlanSimukeInfos();
                UpdateBandBlockDataContext();
                UpdateBandDataContext();
            });
		}

		/// <summary>
		/// Placeholder used when no entries are available and as the starting value of _value.
		/// </summary>
		private static readonly IChannelPlanSimuke InvalidValue = ChannelPlanSimuke.Empty;
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private IChannelPlanBandBlockDataContext bandBlockDataContext;
		private IChannelPlanBandDataContext bandDataContext;
		private IChannelPlanSimuke _value = DestinationProperty.InvalidValue;
	}
}
