using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties.Ex
{
    /// <summary>
    ///     Device property base class.
    /// </summary>
    internal abstract class DevicePropertyBase : ObservableObject, IDeviceProperty, Toolkit.IInitialize, GalaSoft.MvvmLight.ICleanup
    {
        /// <summary>
        ///     An instance of Log.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///     Initialize a new instance of the <see cref="DevicePropertyBase" /> class.
        /// </summary>
        /// <param name="propertyID">Target property ID. It cannot be null.</param>
        /// <exception cref="ArgumentNullException"><paramref name="propertyID" /> is null.</exception>
        internal DevicePropertyBase(string propertyID)
        {
            // The parameter name passed to the exception is that of the property rather than the
            // argument, so callers see "PropertyID" in the message.
            if (propertyID == null)
            {
                throw new ArgumentNullException(nameof(this.PropertyID));
            }

            // Every derived property reports its change through ChangedPropertyNames, so the set
            // must exist before any Update call can run.
            this.PropertyID = propertyID;
            this.ChangedPropertyNames = new HashSet<string>();
            this.TaskContainer = new TaskContainer<ITask<ITaskResult>>();
            this.ErrorBag = new SingleErrorBag();
        }

        /// <summary>
        ///     Gets a property ID.
        /// </summary>
        public string PropertyID { get; }

        /// <summary>
        ///     Gets a set of changed property names.
        /// </summary>
        private ISet<string> ChangedPropertyNames { get; }

        /// <summary>
        ///     Gets an instance of <see cref="TaskContainer{TTask}" />.
        /// </summary>
        protected TaskContainer<ITask<ITaskResult>> TaskContainer { get; }

        /// <summary>
        ///     Gets an instance of <see cref="IErrorBag" />.
        /// </summary>
        private IErrorBag ErrorBag { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is initialized.
        /// </summary>
        protected bool IsInitialized { get; set; }

        /// <summary>
        ///     <para>
        ///         Initialize the contents of this instance.
        ///     </para>
        /// </summary>
        public void Initialize()
        {
            // IsInitialized is set only after InternalInitialize returns; if that throws, the
            // instance stays marked as not initialized.
            this.InternalInitialize();
            this.IsInitialized = true;
        }

        /// <summary>
        ///     <para>
        ///         Initialize the contents of this instance.
        ///     </para>
        /// </summary>
        protected virtual void InternalInitialize()
        {
        }

        /// <summary>
        ///     Releases unmanaged processings when this instance is disposed.
        /// </summary>
        public virtual void Cleanup()
        {
        }

        /// <summary>
        ///     Determines whether the device property has been enabled or has been disabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // Reads take the instance lock so they see values written inside
                // UpdateAndRaiseAllProperties, which updates under the same lock.
                lock (this)
                {
                    return this.isEnabled;
                }
            }
        }

        private bool isEnabled;

        /// <summary>
        ///     Determines whether the target device doesn't have the device property function.
        /// </summary>
        public bool IsNoFunction
        {
            get
            {
                lock (this)
                {
                    return this.isNoFunction;
                }
            }
        }

        private bool isNoFunction;

        /// <summary>
        ///     Determines whether the device property doesn't have any data that the target device has.
        /// </summary>
        public bool IsNoData
        {
            get
            {
                lock (this)
                {
                    return this.isNoData;
                }
            }
        }

        private bool isNoData;

        /// <summary>
        ///     Updates the <see cref="IsEnabled" /> property.
        /// </summary>
        protected void UpdateEnabled()
        {
            var newValue = false;

            // A property the device lacks is always disabled, whatever CheckEnabled would say.
            if (this.IsNoFunction)
            {
                newValue = false;
            }
            else
            {
                newValue = this.CheckEnabled();
            }

            // Only a real change marks the name dirty and calls the hook, so repeated updates with
            // the same result raise no notification.
            if (this.isEnabled != newValue)
            {
                this.isEnabled = newValue;
                this.MakePropertyDirty(nameof(this.IsEnabled));
                this.OnEnabledChanged();
            }
        }

        /// <summary>
        ///     Updates the <see cref="IsEnabled" /> property if its property value has not been changed.
        /// </summary>
        protected void UpdateEnabledIfNecessary()
        {
            // Skips the update when IsEnabled was already changed in the current batch, so it is
            // recomputed at most once before the names are cleared.
            if (!this.PropertyIsChanged(nameof(this.IsEnabled)))
            {
                this.UpdateEnabled();
            }
        }

        /// <summary>
        ///     <para>
        ///         Checks whether the device property has been enabled or has been disabled.
        ///     </para>
        ///     <para>
        ///         Default implementation of this method returns false.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     True if the device property has been enabled; otherwise, false.
        /// </returns>
        protected virtual bool CheckEnabled()
        {
            return false;
        }

        /// <summary>
        ///     <para>
        ///         Called after the value of <see cref="IsEnabled" /> has been changed.
        ///     </para>
        ///     <para>
        ///         Default implementation of this method does nothing.
        ///     </para>
        /// </summary>
        protected virtual void OnEnabledChanged()
        {
        }

        /// <summary>
        ///     Updates the <see cref="IsNoFunction" /> property.
        /// </summary>
        protected void UpdateNoFunction()
        {
            var newValue = this.CheckNoFunction();

            // A change here cascades through OnNoFunctionChanged into UpdateEnabled, because
            // enabled depends on no-function.
            if (this.isNoFunction != newValue)
            {
                this.isNoFunction = newValue;
                this.MakePropertyDirty(nameof(this.IsNoFunction));
                this.OnNoFunctionChanged();
            }
        }

        /// <summary>
        ///     Updates the <see cref="IsNoFunction" /> property if its property value has not been changed.
        /// </summary>
        protected void UpdateNoFunctionIfNecessary()
        {
            if (!this.PropertyIsChanged(nameof(this.IsNoFunction)))
            {
                this.UpdateNoFunction();
            }
        }

        /// <summary>
        ///     <para>
        ///         Checks whether this instance doesn't have the device property function.
        ///     </para>
        ///     <para>
        ///         Default implementation of this method returns false.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     True if this instance doesn't have the device property function; otherwise, false.
        /// </returns>
        protected virtual bool CheckNoFunction()
        {
            return false;
        }

        /// <summary>
        ///     <para>
        ///         Called after the value of <see cref="IsNoFunction" /> has been changed.
        ///     </para>
        ///     <para>
        ///         Default implementation of this method updates <see cref="IsEnabled" />.
        ///     </para>
        /// </summary>
        protected virtual void OnNoFunctionChanged()
        {
            // Keeps IsEnabled consistent with IsNoFunction; an override must call the base or
            // IsEnabled goes stale.
            this.UpdateEnabled();
        }

        /// <summary>
        ///     Updates the <see cref="IsNoData" /> property.
        /// </summary>
        protected void UpdateNoData()
        {
            var newValue = this.CheckNoData();

            // As with IsNoFunction, only an actual change triggers the dirty mark and the
            // IsEnabled recomputation.
            if (this.isNoData != newValue)
            {
                this.isNoData = newValue;
                this.MakePropertyDirty(nameof(this.IsNoData));
                this.OnNoDataChanged();
            }
        }

        /// <summary>
        ///     Updates the <see cref="IsNoData" /> property if its property value has not been changed.
        /// </summary>
        protected void UpdateNoDataIfNecessary()
        {
            if (!this.PropertyIsChanged(nameof(this.IsNoData)))
            {
                this.UpdateNoData();
            }
        }

        /// <summary>
        ///     <para>
        ///         Checks whether this instance doesn't have any data that the target device has.
        ///     </para>
        ///     <para>
        ///         Default implementation of this method returns false.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     True if this instance doesn't have any data that the target device has; otherwise, false.
        /// </returns>
        protected virtual bool CheckNoData()
        {
            return false;
        }

        /// <summary>
        ///     <para>
        ///         Called after the value of <see cref="IsNoData" /> has been changed.
        ///     </para>
        ///     <para>
        ///         Default implementation of this method updates <see cref="IsEnabled" />.
        ///     </para>
        /// </summary>
        protected virtual void OnNoDataChanged()
        {
            this.UpdateEnabled();
        }

        /// <summary>
        ///     Marks a specified property as changed.
        /// </summary>
        /// <param name="propertyName">Target property name.</param>
        protected void MakePropertyDirty(string propertyName)
        {
            // A set, so marking the same name twice in one batch still yields a single
            // notification.
            this.ChangedPropertyNames.Add(propertyName);
        }

        /// <summary>
        ///     Determines whether the specified property name has been changed.
        /// </summary>
        /// <param name="propertyName">Target property name.</param>
        /// <returns>
        ///     True if a specified property has been marked as changed; otherwise, false.
        /// </returns>
        protected bool PropertyIsChanged(string propertyName)
        {
            return this.ChangedPropertyNames.Contains(propertyName);
        }

        /// <summary>
        ///     Clear the changed markers from all properties.
        /// </summary>
        protected void ClearPropertiesDirty()
        {
            this.ChangedPropertyNames.Clear();
        }

        /// <summary>
        ///     Updates all the properties and raises the notifications that the properties are changed.
        /// </summary>
        /// <param name="updateAction">
        ///     The action that updates this instance.
        ///     This action is called in lock statement.
        /// </param>
        protected void UpdateAndRaiseAllProperties(Action updateAction)
        {
            // The names are copied out under the lock and the events raised after it is released,
            // so listeners never run while the lock is held.
            string[] changedPropertyNames = null;

            lock (this)
            {
                // The action runs under the lock; it should only update state and mark names, not
                // raise events itself.
                updateAction();

                // With no names marked, nothing is copied and no notifications are raised.
                if (0 < this.ChangedPropertyNames.Count)
                {
                    changedPropertyNames = new string[this.ChangedPropertyNames.Count];
                    this.ChangedPropertyNames.CopyTo(changedPropertyNames, 0);
                    // Clearing here starts the next batch empty, which is what the IfNecessary
                    // methods rely on.
                    this.ChangedPropertyNames.Clear();
                }
            }

            if (changedPropertyNames != null)
            {
                this.RaiseAllPropertiesChanged(changedPropertyNames);
            }
        }

        /// <summary>
        ///     <para>
        ///         Raises the notifications that the properties whose property names are specified as the
        ///         argument are changed.
        ///     </para>
        ///     <para>This method calls <see cref="RaisePropertyChanged(string)" /> for each property.</para>
        /// </summary>
        /// <param name="changedPropertyNames">changed property names</param>
        protected virtual void RaiseAllPropertiesChanged(string[] changedPropertyNames)
        {
            foreach (var propertyName in changedPropertyNames)
            {
                this.RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        ///     Gets an <see cref="IErrorBag" /> instance that includes all errors in this instance.
        /// </summary>
        /// <returns>
        ///     The instance of object that implements <see cref="IErrorBag" />.
        /// </returns>
        public IErrorBag GetErrorBag()
        {
            return this.ErrorBag;
        }

        /// <summary>
        ///     Gets the asynchronous value changer instance that is currently running. It returns <c>null</c> if nothing is
        ///     being running.
        /// </summary>
        /// <value>
        ///     The task instance that is currently running, or null.
        /// </value>
        public virtual ITask<ITaskResult> ValueChanger
        {
            get
            {
                // Null when no change task is running.
                return this.TaskContainer.RunningTask;
            }
        }
    }
}
