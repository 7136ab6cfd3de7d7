/*
 * Keeps two cached boolean states, IsEnabled and IsNoFunction, for a device feature and raises
 * change notifications only when a recomputed value differs from the cached one. Each value has a
 * ValueState: Dirty means it must be recomputed through the overridable CheckEnabled or
 * CheckNoFunction, Updated means it changed and awaits notification, and Default means settled.
 * Initialize computes both values and then subscribes to the configuration's PropertyChanged;
 * Cleanup unsubscribes. Each configuration change runs UpdateAndRaiseAllProperties, which under
 * lock(this) lets subclasses mark values dirty, recomputes them, collects the changed names and
 * resets them, then raises PropertyChanged after the lock is released.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Sony.WirelessStudio.Models.Utilities {
    internal class DeviceFeatureBase : ObservableObject, IDeviceFeature, IInitialize, ICleanup {
        /// <summary>
        /// Interface readers take the same lock as UpdateAndRaiseAllProperties, so they never see a
        /// value mid-update; they return the cached field without recomputing it.
        /// </summary>
        bool IDeviceFeature.IsEnabled {
            get {
                lock (this) {
                    return isEnabled;
                }
            }
        }
        bool IDeviceFeature.IsNoFunction {
            get {
                lock (this) {
                    return isNoFunction;
                }
            }
        }
        /// <summary>
        /// Unlike the interface getter, this recomputes a Dirty value first and takes no lock; a
        /// change found here stays Updated, so a later UpdateAndRaiseAllProperties can report it.
        /// </summary>
        protected bool IsEnabled {
            get {
                UpdateIsEnabled();
                return isEnabled;
            }
        }
        protected bool IsNoFunction {
            get {
                UpdateIsNoFunction();
                return isNoFunction;
            }
        }
        public DeviceFeatureBase(IConfiguration configuration) {
            if (null == configuration) { throw new ArgumentNullException("configuration"); }
            Configuration = configuration;
            IsEnabledState = ValueState.Dirty;
            IsNoFunctionState = ValueState.Dirty;
        }
        protected IConfiguration Configuration { get; }
        public void Initialize() {
            InitializeProperties();
            StartObservingEvents();
        }
        public virtual void Cleanup() {
            StopObservingEvents();
        }
        protected virtual void InitializeProperties() {
            UpdateIsEnabled();
            UpdateIsNoFunction();
            // Values computed here are reset to Default so that the initial state is never
            // announced as a change.
            IsEnabledState = ValueState.Default;
            IsNoFunctionState = ValueState.Default;
        }
        protected virtual void StartObservingEvents() {
            ObservePropertyChanged(Configuration, Configuration_PropertyChanged);
        }
        protected virtual void StopObservingEvents() {
            UnobservePropertyChanged(Configuration, Configuration_PropertyChanged);
        }

        private ValueState IsEnabledState { get; set; }
        protected void UpdateIsEnabled() {
            if (IsEnabledState != ValueState.Dirty) { return; }
            var newValue = CheckEnabled();
            // Example: cached false and CheckEnabled returns true, so the field becomes true and
            // the state Updated; had it returned false, the state would drop to Default with no
            // notification.
            if (isEnabled == newValue) { IsEnabledState = ValueState.Default; return; }
            isEnabled = newValue;
            IsEnabledState = ValueState.Updated;
        }
        protected virtual bool CheckEnabled() {
            return false;
        }
        protected void MakeIsEnabledDirty() {
            // lock is reentrant for the same thread, so this can be called from a handler that is
            // already running inside UpdateAndRaiseAllProperties.
            lock (this) { MakeIsEnabledDirtyWithoutLock(); }
        }
        protected virtual void MakeIsEnabledDirtyWithoutLock() {
            IsEnabledState = ValueState.Dirty;
        }

        private ValueState IsNoFunctionState { get; set; }
        protected void UpdateIsNoFunction() {
            if (IsNoFunctionState != ValueState.Dirty) { return; }
            var newValue = CheckNoFunction();
            if (isNoFunction == newValue) { IsNoFunctionState = ValueState.Default; return; }
            isNoFunction = newValue;
            IsNoFunctionState = ValueState.Updated;
        }
        protected virtual bool CheckNoFunction() {
            return false;
        }
        protected void MakeIsNoFunctionDirty() {
            lock (this) { MakeIsNoFunctionDirtyWithoutLock(); }
        }
        protected virtual void MakeIsNoFunctionDirtyWithoutLock() {
            IsNoFunctionState = ValueState.Dirty;
        }

        protected void UpdateAndRaiseAllProperties(Action handler) {
            var updatedPropertyNames = new HashSet<string>();
            lock (this) {
                handler.Invoke();
                UpdateDirtyProperties();
                CollectUpdatedPropertyNames(updatedPropertyNames);
                MakeUpdatedPropertiesDefault();
            }
            // Notifications go out after the lock is released, so subscribers run without it held.
            foreach (var updatedPropertyName in updatedPropertyNames) {
                RaisePropertyChanged(updatedPropertyName);
            }
        }
        protected virtual void UpdateDirtyProperties() {
            if (IsEnabledState == ValueState.Dirty) { UpdateIsEnabled(); }
            if (IsNoFunctionState == ValueState.Dirty) { UpdateIsNoFunction(); }
        }
        protected virtual void CollectUpdatedPropertyNames(ISet<string> updatedPropertyNames) {
            if (IsEnabledState == ValueState.Updated) { updatedPropertyNames.Add("IsEnabled"); }
            if (IsNoFunctionState == ValueState.Updated) { updatedPropertyNames.Add("IsNoFunction"); }
        }
        protected virtual void MakeUpdatedPropertiesDefault() {
            if (IsEnabledState == ValueState.Updated) { IsEnabledState = ValueState.Default; }
            if (IsNoFunctionState == ValueState.Updated) { IsNoFunctionState = ValueState.Default; }
        }
        protected virtual void OnConfigurationPropertyChanged(string propertyName) { }

        /// <summary>
        /// Every configuration property change, whatever its name, triggers a recompute of
        /// whichever values are dirty.
        /// </summary>
        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            UpdateAndRaiseAllProperties(delegate {
                OnConfigurationPropertyChanged(e.PropertyName);
            });
        }

        protected static void ObservePropertyChanged(object obj, PropertyChangedEventHandler handler) {
            PropertyChangedEventHelper.Observe(obj, handler);
        }
        protected static void UnobservePropertyChanged(object obj, PropertyChangedEventHandler handler) {
            PropertyChangedEventHelper.Unobserve(obj, handler);
        }

        bool isEnabled;
        bool isNoFunction;

    }


}
