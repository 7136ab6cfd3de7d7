/*
 * Serves as the base for device properties that cache derived flags (enabled, no-function,
 * no-data) and raise change notifications only when a flag actually changes. Each flag carries a
 * ValueState: Dirty means recompute on next read, Updated means changed but not yet raised, and
 * Default means current and already reported. Configuration and device status handlers run inside
 * UpdateAndRaiseAllProperties. Under lock, that method runs the handler, recomputes dirty flags,
 * collects changed names and resets them, then raises notifications after the lock is released.
 * Initialize computes the initial flags before subscribing to events, and Cleanup detaches the
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
	internal abstract class DevicePropertyBase<TDeviceStatus> :
		ObservableObject,
		IDeviceProperty,
		IInitialize,
		ICleanup,
		IGetErrorBag
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private bool isEnabled;
		private bool isNoFunction;
		private bool isNoData;

		protected string PropertyID { get; set; } = string.Empty;

		/// <summary>
		/// ctor
		/// </summary>
		public DevicePropertyBase(
			IConfiguration configuration,
			TDeviceStatus deviceStatus)
		{
			if (configuration == null)
				throw new ArgumentNullException(nameof(configuration));
			if (deviceStatus == null)
				throw new ArgumentNullException(nameof(deviceStatus));

			this.Configuration = configuration;
			this.DeviceStatus = deviceStatus;

			this.TaskContainer = new TaskContainer<ITask<ITaskResult>>();
			this.ChangedPropertyNames = new HashSet<string>();
			this.ErrorBag = new SingleErrorBag();

			// All flags start Dirty so that the first read computes them.
			this.IsEnabledState = ValueState.Dirty;
			this.IsNoFunctionState = ValueState.Dirty;
			this.IsNoDataState = ValueState.Dirty;
		}

		protected IConfiguration Configuration { get; }
		protected TDeviceStatus DeviceStatus { get; }

		protected TaskContainer<ITask<ITaskResult>> TaskContainer { get; }

		/// <summary>
		/// This container holds property names which were changed.
		/// Duplicated names are merged by a property name list.
		/// </summary>
		private ISet<string> ChangedPropertyNames { get; }
		private IErrorBag ErrorBag { get; }

		#region Initialize/Cleanup
		/// <inheritdoc />
		public void Initialize()
		{
			// Device traits and the value source are set up before the first flag computation.
			// Events are subscribed only after the initial flags exist, so handlers start from
			// computed values.
			this.UpdateDeviceTrait();
			this.InitializeValueSource();
			this.InitializeProperties();
			this.StartObservingEvents();
		}

		/// <inheritdoc />
		public virtual void Cleanup()
		{
			this.StopObservingEvents();
		}
		#endregion

		#region Initialize/Start/StopObservingEvents
		protected virtual void InitializeProperties()
		{
			this.UpdateIsEnabled();
			this.UpdateIsNoFunction();
			this.UpdateIsNoData();

			// Reset to Default so that initial values are not raised as changes on the first
			// update pass.
			this.IsEnabledState = ValueState.Default;
			this.IsNoFunctionState = ValueState.Default;
			this.IsNoDataState = ValueState.Default;
		}

		protected virtual void InitializeValueSource()
		{ }

		protected virtual void StartObservingEvents()
		{
			ObservePropertyChanged(this.Configuration, this.Configuration_PropertyChanged);
			ObservePropertyChanged(this.DeviceStatus, this.DeviceStatus_PropertyChanged);
		}

		protected virtual void StopObservingEvents()
		{
			// Detaches in the reverse order of StartObservingEvents.
			UnobservePropertyChanged(this.DeviceStatus, this.DeviceStatus_PropertyChanged);
			UnobservePropertyChanged(this.Configuration, this.Configuration_PropertyChanged);
		}
		#endregion

		#region IsEnabled
		/// <summary>
		/// Returns the cached value under lock without recomputing, so outside readers see the flag
		/// as of the last update pass.
		/// </summary>
		bool IDeviceProperty.IsEnabled
		{
			get
			{
				lock (this)
					return this.isEnabled;
			}
		}

		protected bool IsEnabled
		{
			get
			{
				// Recomputes lazily and takes no lock; it is meant for code that already holds the
				// lock.
				this.UpdateIsEnabled();
				return this.isEnabled;
			}
		}

		private ValueState IsEnabledState { get; set; }

		protected void UpdateIsEnabled()
		{
			if (this.IsEnabledState != ValueState.Dirty)
				return;

			// Example: the cached value is false and the check returns true, so the field is set
			// and the state becomes Updated, and IsEnabled is then collected and raised. If the
			// check returns false again, the state goes back to Default and nothing is raised.
			var newValue = this.CheckEnabledPrivate();
			if (this.isEnabled == newValue)
			{
				this.IsEnabledState = ValueState.Default;
				return;
			}
			this.isEnabled = newValue;
			this.IsEnabledState = ValueState.Updated;
		}

		private bool CheckEnabledPrivate()
		{
			// No-function disables before the subclass check runs. Reading IsNoFunction also
			// recomputes it if it is dirty.
			if (this.IsNoFunction)
				return false;

			return this.CheckEnabled();
		}

		/// <summary>
		/// Called in UpdateIsEnabled().
		/// If CheckEnabled() returns true, IsEnabled becomes true.
		/// </summary>
		protected virtual bool CheckEnabled()
		{
			return false;
		}

		protected void MakeIsEnabledDirty()
		{
			lock (this)
				this.MakeIsEnabledDirtyWithoutLock();
		}

		/// <summary>
		/// Callers must already hold the lock; MakeIsEnabledDirty takes it for them.
		/// </summary>
		protected virtual void MakeIsEnabledDirtyWithoutLock()
		{
			this.IsEnabledState = ValueState.Dirty;
		}
		#endregion

		#region IsNoFunction
		bool IDeviceProperty.IsNoFunction
		{
			get
			{
				lock (this)
					return this.isNoFunction;
			}
		}

		protected bool IsNoFunction
		{
			get
			{
				this.UpdateIsNoFunction();
				return this.isNoFunction;
			}
		}

		private ValueState IsNoFunctionState { get; set; }

		protected void UpdateIsNoFunction()
		{
			if (this.IsNoFunctionState != ValueState.Dirty)
				return;

			var newValue = this.CheckNoFunction();
			if (this.isNoFunction == newValue)
			{
				this.IsNoFunctionState = ValueState.Default;
				return;
			}
			this.isNoFunction = newValue;
			this.IsNoFunctionState = ValueState.Updated;
		}

		/// <summary>
		/// Called in UpdateIsNoFunction().
		/// If CheckNoFunction() returns true, IsNoFunction becomes true.
		/// </summary>
		protected virtual bool CheckNoFunction()
		{
			return false;
		}

		protected void MakeIsNoFunctionDirty()
		{
			lock (this)
				this.MakeIsNoFunctionDirtyWithoutLock();
		}

		protected virtual void MakeIsNoFunctionDirtyWithoutLock()
		{
			this.IsNoFunctionState = ValueState.Dirty;
			// Enabled depends on no-function, so it is invalidated as well.
			this.MakeIsEnabledDirtyWithoutLock();
		}
		#endregion

		#region IsNoData
		bool IDeviceProperty.IsNoData
		{
			get
			{
				lock (this)
					return this.isNoData;
			}
		}

		protected bool IsNoData
		{
			get
			{
				this.UpdateIsNoData();
				return this.isNoData;
			}
		}

		private ValueState IsNoDataState { get; set; }

		protected void UpdateIsNoData()
		{
			if (this.IsNoDataState != ValueState.Dirty)
				return;

			var newValue = this.CheckNoData();
			if (this.isNoData == newValue)
			{
				this.IsNoDataState = ValueState.Default;
				return;
			}
			this.isNoData = newValue;
			this.IsNoDataState = ValueState.Updated;
		}

		protected virtual bool CheckNoData()
		{
			return false;
		}

		protected void MakeIsNoDataDirty()
		{
			lock (this)
				this.MakeIsNoDataDirtyWithoutLock();
		}

		protected virtual void MakeIsNoDataDirtyWithoutLock()
		{
			this.IsNoDataState = ValueState.Dirty;
			this.MakeIsEnabledDirtyWithoutLock();
		}
		#endregion

		/// <summary>
		/// Set only while UpdateAndRaiseAllProperties holds the lock.
		/// </summary>
		private bool IsInUpdateProcess { get; set; }

		#region UpdateAndRaiseAllProperties
		protected void UpdateAndRaiseAllProperties(Action handler)
		{
			ISet<string> updatedPropertyNames = null;

			lock (this)
			{
				// The lock is reentrant, so only a nested call on the same thread reaches this
				// point. It returns without running its handler, and dirty marks already set are
				// processed by the outer pass.
				if (this.IsInUpdateProcess)
				{
					return;
				}

				this.IsInUpdateProcess = true;

				updatedPropertyNames = new HashSet<string>();

				handler.Invoke();

				// Dirty flags are recomputed first, then the Updated names and changed names are
				// collected. Only then are states reset to Default, so the same change is not
				// raised twice.
				this.UpdateDirtyProperties();
				this.CollectUpdatedPropertyNames(updatedPropertyNames);
				this.MakeUpdatedPropertiesDefault();

				this.IsInUpdateProcess = false;
			}

			// Notifications are raised after the lock is released. An empty set raises nothing.
			this.RaiseAllProperties(updatedPropertyNames);
		}

		protected virtual void UpdateDirtyProperties()
		{
			// The order of these checks matters little because the getters recompute lazily.
			// Updating IsEnabled first already refreshes IsNoFunction through CheckEnabledPrivate.
			if (this.IsEnabledState == ValueState.Dirty)
				this.UpdateIsEnabled();
			if (this.IsNoFunctionState == ValueState.Dirty)
				this.UpdateIsNoFunction();
			if (this.IsNoDataState == ValueState.Dirty)
				this.UpdateIsNoData();
		}

		protected virtual void CollectUpdatedPropertyNames(ISet<string> updatedPropertyNames)
		{
			if (this.IsEnabledState == ValueState.Updated)
				updatedPropertyNames.Add(nameof(this.IsEnabled));
			if (this.IsNoFunctionState == ValueState.Updated)
				updatedPropertyNames.Add(nameof(this.IsNoFunction));
			if (this.IsNoDataState == ValueState.Updated)
				updatedPropertyNames.Add(nameof(this.IsNoData));

			// Names added by MakePropertyDirty are merged in, and the set drops duplicates.
			foreach (var name in this.ChangedPropertyNames)
				updatedPropertyNames.Add(name);
		}

		protected virtual void MakeUpdatedPropertiesDefault()
		{
			if (this.IsEnabledState == ValueState.Updated)
				this.IsEnabledState = ValueState.Default;
			if (this.IsNoFunctionState == ValueState.Updated)
				this.IsNoFunctionState = ValueState.Default;
			if (this.IsNoDataState == ValueState.Updated)
				this.IsNoDataState = ValueState.Default;

			// Clearing here means that a name marked outside an update pass is raised by the next
			// pass.
			this.ChangedPropertyNames.Clear();
		}

		protected virtual void RaiseAllProperties(ISet<string> propertyNames)
		{
			foreach (var name in propertyNames)
				this.RaisePropertyChanged(name);
		}

		/// <summary>
		/// Takes no lock; the name is raised on the next update pass.
		/// </summary>
		protected void MakePropertyDirty(string propertyName)
		{
			this.ChangedPropertyNames.Add(propertyName);
		}

		protected void ClearPropertiesDirty()
		{
			this.ChangedPropertyNames.Clear();
		}
		#endregion

		#region ConfigurationPropertyChangedHandlers
		protected virtual bool ShouldHandleConfigurationPropertyChanged(string propertyName)
		{
			return true;
		}

		protected virtual void OnConfigurationPropertyChanged(string propertyName)
		{ }

		private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The filter runs before the update pass starts. The default implementation accepts
			// every name.
			if (!this.ShouldHandleConfigurationPropertyChanged(e.PropertyName))
				return;

			this.UpdateAndRaiseAllProperties(() =>
			{
				this.OnConfigurationPropertyChanged(e.PropertyName);
			});
		}
		#endregion

		#region DeviceStatus event handlers
		/// <summary>
		/// Called in DeviceStatus_PropertyChanged.
		/// If true, DeviceStatus_PropertyChanged handles the property.
		/// </summary>
		protected virtual bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
		{
			return true;
		}

		/// <summary>
		/// Called in DeviceStatus_PropertyChanged.
		/// Some operations update properties with updating and raising via
		/// UpdateAndRaiseAllProperties.
		/// In the case, UpdateDeviceTrait will be called in UpdateAndRaiseAllProperties.
		/// Therefore, it's not necessary to call UpdateDeviceTrait in OnDeviceStatusPropertyChanged.
		/// </summary>
		protected virtual void OnDeviceStatusPropertyChanged(string propertyName)
		{ }

		private void DeviceStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!this.ShouldHandleDeviceStatusPropertyChanged(e.PropertyName))
				return;

			this.UpdateAndRaiseAllProperties(() =>
			{
				// Traits are refreshed before the subclass hook, so OnDeviceStatusPropertyChanged
				// sees the traits of the new model.
				if (e.PropertyName == "DeviceModel")
				{
					this.UpdateDeviceTrait();
				}
				this.OnDeviceStatusPropertyChanged(e.PropertyName);
			});
		}

		protected virtual void UpdateDeviceTrait()
		{ }
		#endregion

		#region ObservePropertyChanged
		protected static void ObservePropertyChanged(object obj, PropertyChangedEventHandler handler)
		{
			PropertyChangedEventHelper.Observe(obj, handler);
		}

		protected static void UnobservePropertyChanged(object obj, PropertyChangedEventHandler handler)
		{
			PropertyChangedEventHelper.Unobserve(obj, handler);
		}
		#endregion

		#region IGetErrorBag
		public IErrorBag GetErrorBag()
		{
			return this.ErrorBag;
		}
		#endregion

		#region Property
		/// <summary>
		/// Read from the task container on each access, so it reflects the task running at that
		/// moment.
		/// </summary>
		public virtual ITask<ITaskResult> ValueChanger => this.TaskContainer.RunningTask;
		#endregion
	}
}
