/*
 * Holds the editable state of one device row (a model dropdown, an IP address and an enable
 * checkbox) and mirrors each change into the IDeviceBlueprint it wraps. Assigning DeviceBlueprint
 * pulls that blueprint's models, address and enabled flag into the row. After that, edits to
 * SelectedIndexForDeviceModel, IPAddress or IsChecked flow back to the blueprint through the
 * On...Changed handlers, whenever one is set. Checkability and editability depend on whether the
 * row adds a new device and on Configuration.OnlineMode. IsEditable is recomputed each time
 * IsChecked changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.DataSources;

namespace Sony.WirelessStudio.ViewModels
{
    public class DeviceInformationItemViewModel : ViewModelBase
    {
        private IDeviceBlueprint deviceBlueprint;

        /// <summary>
        /// Both start true, so a new row is checked and, until the constructor calls
        /// UpdateIsEditable, editable.
        /// </summary>
        private bool isEditable = true;
        private bool isChecked = true;

        private bool isCheckable;

        private int selectedIndexForDeviceModel;

        /// <summary>
        /// Starts at the default constant so a row without a blueprint still shows an address;
        /// OnDeviceBlueprintChanged restores the same value when the blueprint is cleared.
        /// </summary>
        private IPAddress ipAddress = IPAddressConstants.IPAddressDefault;

        /// <summary>
        /// Only stored and announced here; no code in this class reads or sets it.
        /// </summary>
        private bool isExistEmpty;

        public DeviceInformationItemViewModel(bool isAddNewDeviceMode, IConfiguration configuration)
        {
            // Checked first because UpdateIsCheckable and UpdateIsEditable read
            // Configuration.OnlineMode.
            if (configuration == null)
            {
                throw new System.ArgumentNullException(nameof(configuration));
            }

            this.IsAddNewDeviceMode = isAddNewDeviceMode;
            this.Configuration = configuration;

            this.DeviceModelSources = new ObservableCollection<DeviceModelSource>();

            // Both calls need IsAddNewDeviceMode and Configuration already assigned. Only the
            // constructor calls UpdateIsCheckable, so IsCheckable keeps the value computed here.
            this.UpdateIsCheckable();
            this.UpdateIsEditable();
        }

        private bool IsAddNewDeviceMode { get; }

        private IConfiguration Configuration { get; }

        public DeviceModel DeviceModel
        {
            get
            {
                // Out-of-range indexes, including the 0 set on an empty list, yield
                // DeviceModel.Unknown instead of throwing.
                var index = this.SelectedIndexForDeviceModel;
                if (index < 0 || index >= this.DeviceModelSources.Count)
                {
                    return DeviceModel.Unknown;
                }

                // Example: with sources for models A, B and C and index 1, the result is B.
                return this.DeviceModelSources[index].DeviceModelInfo.Type;
            }
        }

        public IDeviceBlueprint DeviceBlueprint
        {
            get
            {
                return this.deviceBlueprint;
            }

            set
            {
                // Reference comparison, so assigning the same blueprint again does not re-read its
                // values.
                if (this.deviceBlueprint != value)
                {
                    this.deviceBlueprint = value;

                    // No notification is raised for DeviceBlueprint itself; bindings see the
                    // pulled-in values through the other properties' notifications.
                    this.OnDeviceBlueprintChanged();
                }
            }
        }

        public bool IsEditable
        {
            get
            {
                return this.isEditable;
            }

            set
            {
                if (this.isEditable != value)
                {
                    this.isEditable = value;

                    this.RaisePropertyChanged(() => this.IsEditable);
                }
            }
        }

        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }

            set
            {
                if (this.isChecked != value)
                {
                    this.isChecked = value;

                    this.RaisePropertyChanged(() => this.IsChecked);
                    // Runs after the notification so that the blueprint's IsEnabled and the row's
                    // IsEditable follow the new value.
                    this.OnIsCheckedChanged();
                }
            }
        }

        public bool IsCheckable
        {
            get
            {
                return this.isCheckable;
            }

            set
            {
                if (this.isCheckable != value)
                {
                    this.isCheckable = value;

                    this.RaisePropertyChanged(() => this.IsCheckable);
                }
            }
        }

        public ObservableCollection<DeviceModelSource> DeviceModelSources { get; private set; }

        public int SelectedIndexForDeviceModel
        {
            get
            {
                return this.selectedIndexForDeviceModel;
            }

            set
            {
                if (this.selectedIndexForDeviceModel != value)
                {
                    this.selectedIndexForDeviceModel = value;

                    this.RaisePropertyChanged(() => this.SelectedIndexForDeviceModel);
                    this.OnSelectedIndexForDeviceModelChanged();
                }
            }
        }

        public IPAddress IPAddress
        {
            get
            {
                return this.ipAddress;
            }

            set
            {
                // IPAddress does not overload ==, so this compares references: a new instance
                // holding the same address still counts as a change and is written to the
                // blueprint.
                if (this.ipAddress != value)
                {
                    this.ipAddress = value;

                    this.RaisePropertyChanged(() => this.IPAddress);
                    this.OnIPAddressChanged();
                }
            }
        }

        public bool IsExistEmpty
        {
            get { return this.isExistEmpty; }
            set
            {
                if (this.isExistEmpty != value)
                {
                    this.isExistEmpty = value;

                    this.RaisePropertyChanged(() => this.IsExistEmpty);
                }
            }
        }

        public void UpdateDeviceModels(IEnumerable<IDeviceModelInfo> deviceModelInfos, DeviceModel selectedDeviceModel)
        {
            // Clearing first means a null deviceModelInfos leaves an empty list and index 0, which
            // DeviceModel reports as Unknown.
            this.DeviceModelSources.Clear();

            if (deviceModelInfos != null)
            {
                foreach (var item in deviceModelInfos)
                {
                    this.DeviceModelSources.Add(new DeviceModelSource(item));
                }
            }

            if (selectedDeviceModel == DeviceModel.Unknown)
            {
                this.SelectedIndexForDeviceModel = 0;
            }
            else
            {
                // Counts items up to the first match; if selectedDeviceModel is absent, the index
                // ends equal to the item count. Example: models A, B, C with B selected give 1;
                // with D selected they give 3, which DeviceModel reports as Unknown.
                var selectedIndex = 0;
                // deviceModelInfos is enumerated a second time here, so it must yield the same
                // items in the same order as when the list was filled.
                if (deviceModelInfos != null)
                {
                    foreach (var item in deviceModelInfos)
                    {
                        if (item.Type == selectedDeviceModel)
                        {
                            break;
                        }
                        selectedIndex++;
                    }
                }

                // Setting the property runs OnSelectedIndexForDeviceModelChanged, which writes the
                // resulting DeviceModel to the blueprint, but only when the index differs from the
                // current one.
                this.SelectedIndexForDeviceModel = selectedIndex;
            }
        }

        public void UpdateDeviceModels(IEnumerable<IDeviceModelInfo> deviceModelInfos)
        {
            this.UpdateDeviceModels(deviceModelInfos, DeviceModel.Unknown);
        }

        private void UpdateIsEditable()
        {
            if (this.IsChecked)
            {
                if (this.IsAddNewDeviceMode)
                {
                    this.IsEditable = true;
                }
                else
                {
                    // An existing device can be edited only offline; an unchecked row is never
                    // editable in either mode.
                    this.IsEditable = !this.Configuration.OnlineMode;
                }
            }
            else
            {
                this.IsEditable = false;
            }
        }

        private void UpdateIsCheckable()
        {
            if (this.IsAddNewDeviceMode)
            {
                this.IsCheckable = true;
            }
            else
            {
                this.IsCheckable = !this.Configuration.OnlineMode;
            }
        }

        private void OnDeviceBlueprintChanged()
        {
            if (this.DeviceBlueprint != null)
            {
                // Models are loaded first, so the index change writes the blueprint's own model
                // back to it, or Unknown if that model is not in its list. The IsChecked
                // assignment after it also recomputes IsEditable.
                this.UpdateDeviceModels(this.DeviceBlueprint.AvailableDeviceModels, this.DeviceBlueprint.DeviceModel);
                this.IPAddress = DeviceBlueprint.IPAddress;
                this.IsChecked = DeviceBlueprint.IsEnabled;
            }
            else
            {
                // DeviceBlueprint is null on this path, so the handlers these assignments trigger
                // write nothing back.
                this.UpdateDeviceModels(Enumerable.Empty<IDeviceModelInfo>());
                this.IPAddress = IPAddressConstants.IPAddressDefault;
                this.IsChecked = true;
            }
        }

        private void OnIsCheckedChanged()
        {
            if (this.DeviceBlueprint != null)
            {
                this.DeviceBlueprint.IsEnabled = this.IsChecked;
            }

            this.UpdateIsEditable();
        }

        private void OnSelectedIndexForDeviceModelChanged()
        {
            if (this.DeviceBlueprint != null)
            {
                // If the index is out of range, DeviceModel is Unknown, and Unknown is what gets
                // written.
                this.DeviceBlueprint.DeviceModel = this.DeviceModel;
            }
        }

        private void OnIPAddressChanged()
        {
            if (this.DeviceBlueprint != null)
            {
                this.DeviceBlueprint.IPAddress = this.IPAddress;
            }
        }
    }
}
