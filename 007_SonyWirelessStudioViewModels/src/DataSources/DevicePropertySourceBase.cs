using System.Linq;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// An source of device property.
    /// </summary>
    public abstract class DevicePropertySourceBase<TDeviceProperty> : ViewModelBase, IDevicePropertyDataSource
    where TDeviceProperty : IDeviceProperty
    {
        #region Fields

        /// <summary>
        /// The object which is used lock setting ui.
        /// </summary>
        private ISettingLock settingLock;

        /// <summary>
        /// whether property is empty or not.
        /// </summary>
        protected bool IsEmptyDeviceProperty;

        /// <summary>
        /// Whether exist error in device property information received from device.
        /// </summary>
        private bool existsError;

        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the DevicePropertyDataSource class.
        /// </summary>
        public DevicePropertySourceBase()
        {
            // With no device property, IsEnabled stays false. Members that use DeviceProperty must
            // not be relied on in this mode.
            this.IsEmptyDeviceProperty = true;
            this.EditMode = DevicePropertySourceEditMode.Default;
        }

        /// <summary>
        /// Creates a new instance of the DevicePropertyDataSource class.
        /// </summary>
        public DevicePropertySourceBase(TDeviceProperty deviceProperty)
        {
            if (deviceProperty == null)
            {
                throw new System.ArgumentNullException("deviceProperty");
            }

            this.DeviceProperty = deviceProperty;
            // Observation starts before the error bag is wired, so a property change can arrive
            // before ExistsError is first computed. The handlers marshal to the UI thread.
            PropertyChangedEventHelper.Observe(this.DeviceProperty, this.DeviceProperty_PropertyChanged);

            this.EditMode = DevicePropertySourceEditMode.Default;
            // Error tracking is optional: a property without IGetErrorBag, or one returning a null
            // bag, leaves ExistsError false and makes AddErrorToDeviceProperty return false.
            this.GetErrorBag = deviceProperty as IGetErrorBag;
            if (this.GetErrorBag != null)
            {
                this.ErrorBag = this.GetErrorBag.GetErrorBag();
                if (this.ErrorBag != null)
                {
                    this.ErrorBag.ErrorsChanged += this.ErrorBag_ErrorsChanged;
                    this.ErrorBagEditor = this.ErrorBag as IErrorBagEditor;
                }
            }
            // This sets the starting error state without waiting for the first ErrorsChanged
            // event.
            this.UpdateExistsError();
        }

        #endregion


        /// <summary>
        /// Gets device property.
        /// </summary>
        protected TDeviceProperty DeviceProperty { get; }


        /// <summary>
        /// Gets or sets the object which is used lock setting ui.
        /// </summary>
        public ISettingLock SettingLock
        {
            get
            {
                return this.settingLock;
            }
            set
            {
                if (this.settingLock != value)
                {
                    // Unobserve is passed the old lock, which may be null the first time.
                    PropertyChangedEventHelper.Unobserve(this.settingLock, this.SettingLock_PropertyChanged);
                    this.settingLock = value;
                    PropertyChangedEventHelper.Observe(this.settingLock, this.SettingLock_PropertyChanged);
                    // IsEnabled is raised on every swap, because being locked can depend on which
                    // lock object is set.
                    this.RaisePropertyChanged("IsEnabled");
                }
            }
        }


        #region Get ErrorBag

        /// <summary>
        /// Gets ErrorBag from DeviceProperty.
        /// </summary>
        private IGetErrorBag GetErrorBag { get; }

        #endregion


        #region ErrorBag

        /// <summary>
        /// Gets error bag.
        /// </summary>
        private IErrorBag ErrorBag { get; }

        #endregion


        #region ErrorBagEditor

        /// <summary>
        /// Gets error bag editor.
        /// </summary>
        private IErrorBagEditor ErrorBagEditor { get; }

        #endregion


        #region IsEnabled

        /// <summary>
        /// Gets whether this instance can be used or not.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // The empty-property check must come first, since DeviceProperty is unset when the
                // parameterless constructor is used.
                if (this.IsEmptyDeviceProperty)
                {
                    return false;
                }
                else
                {
                    return this.DeviceProperty.IsEnabled;
                }
            }
        }

        #endregion


        #region ExistsError

        /// <summary>
        /// Gets Whether exist any errors or not.
        /// </summary>
        public bool ExistsError
        {
            get
            {
                return this.existsError;
            }

            set
            {
                if (this.existsError != value)
                {
                    this.existsError = value;
                    this.RaisePropertyChanged("ExistsError");
                }
            }
        }

        #endregion


        #region EditMode

        /// <summary>
        /// Gets or sets the current spesification where this instance is being run.
        /// </summary>
        public DevicePropertySourceEditMode EditMode { get; set; }

        #endregion


        /// <summary>
        /// Wait until editing task is doen.
        /// </summary>
        public void WaitUntilEditingTaskDone()
        {
            var asyncEditor = this.DeviceProperty as IDevicePropertyAsyncEditor;
            if (asyncEditor != null)
            {
                // A property without an async editor, or with no value changer, returns at once.
                asyncEditor.ValueChanger?.WaitUntilDone();
            }
        }

        /// <summary>
        /// Add error to device property if it can.
        /// </summary>
        /// <param name="error">The Error.</param>
        public bool AddErrorToDeviceProperty(IError error)
        {
            if (this.ErrorBagEditor != null)
            {
                this.ErrorBagEditor.Add(error);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Perform tasks which are defined to do when the instance is disposed.
        /// </summary>
        public override void Cleanup()
        {
            // Setting the lock to null goes through the setter, which unobserves the old lock.
            this.SettingLock = null;
            PropertyChangedEventHelper.Unobserve(this.DeviceProperty, this.DeviceProperty_PropertyChanged);
            if (this.ErrorBag != null)
            {
                this.ErrorBag.ErrorsChanged -= this.ErrorBag_ErrorsChanged;
            }
            base.Cleanup();
        }

        /// <summary>
        /// update ExistsError property.
        /// Call this method in UI Thread.
        /// </summary>
        protected void UpdateExistsError()
        {
            // Enumerates the whole error collection just to test whether it is non-empty.
            this.ExistsError = this.ErrorBag != null ? this.ErrorBag.Errors.Count() > 0 : false;
        }

        /// <summary>
        /// Clear error to message to show user.
        /// </summary>
        public void ClearErrors()
        {
            this.ErrorBagEditor?.Clear();
        }

        #region Event handler

        /// <summary>
        /// Handle PropertyChanged event of DeviceProperty.
        /// </summary>
        private void DeviceProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The device may raise changes on another thread; subclasses always see them on the UI
            // thread.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    this.OnDevicePropertyPropertyChanged(e.PropertyName);
                });
        }

        /// <summary>
        /// Handle PropertyChanged event of SettingLock.
        /// </summary>
        private void SettingLock_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only "Locked" is forwarded; other lock property changes are ignored.
            if (e.PropertyName == "Locked")
            {
                this.RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Handle ErrorsChanged event of ErrorBag.
        /// </summary>
        private void ErrorBag_ErrorsChanged(object sender, System.EventArgs e)
        {
            var errorBag = sender as IErrorBag;
            if (errorBag != null)
            {
                // UpdateExistsError must run on the UI thread, so it is marshalled here.
                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        this.UpdateExistsError();
                    });
            }
        }

        #endregion


        #region Virtual methods related to device property

        /// <summary>
        /// Perform the appropriate processing to handle PropertyChanged event of device property.
        /// </summary>
        protected virtual void OnDevicePropertyPropertyChanged(string propertyName)
        {
            // Names other than these four are ignored by default.
            if (propertyName == "IsEnabled")
            {
                this.OnDevicePropertyIsEnabledChanged();
            }
            else if (propertyName == "IsNoFunction")
            {
                this.OnDevicePropertyIsNoFunctionChanged();
            }
            else if (propertyName == "IsNoData")
            {
                this.OnDevicePropertyIsNoDataChanged();
            }
            else if (propertyName == "Value")
            {
                this.OnDevicePropertyValueChanged();
            }
        }


        /// <summary>
        /// Perform the appropriate processing to handle "IsEnabled".
        /// </summary>
        protected virtual void OnDevicePropertyIsEnabledChanged()
        {
            this.RaisePropertyChanged("IsEnabled");
        }


        /// <summary>
        /// Perform the appropriate processing to handle "IsNoFunction".
        /// </summary>
        protected virtual void OnDevicePropertyIsNoFunctionChanged()
        {
            // Do nothing.
        }


        /// <summary>
        /// Perform the appropriate processing to handle "IsNoData".
        /// </summary>
        protected virtual void OnDevicePropertyIsNoDataChanged()
        {
            // Do nothing.
        }


        /// <summary>
        /// Perform the appropriate processing to handle "Value".
        /// </summary>
        protected virtual void OnDevicePropertyValueChanged()
        {
            // Do nothing.
        }

        #endregion
    }
}
