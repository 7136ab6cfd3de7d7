/*
 * Backs the Dante network settings editor. It gets the configuration setting from the model
 * locator and chooses the shared or the individual interface setting. One list of available
 * interface descriptions serves both the primary and the secondary choice. The index setters write
 * the chosen interface into slot 0 or slot 1 of the active setting. Interface changes and
 * EnabledChanged events are moved onto the UI thread before they refresh the shown names and the
 * Enabled flag. PrepareCommit validates the edit, Commit applies it, and EndEdit detaches the
 * setting and reverts the edit.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
	public class DanteNetworkConfigurationSettingViewModel : ViewModelBase
	{
		private readonly IDanteNetworkConfigurationSetting _netConfigSetting;
		/// <summary>
		/// The interface setting being edited; it is only changed through NetworkInterfaceSetting,
		/// so its event subscription and auto-reconcile follow it.
		/// </summary>
		private IDanteNetworkInterfaceSetting _netifSetting;
		/// <summary>
		/// Available interfaces in the same order as PrimaryInterfaces, so an index into that list
		/// is also an index here.
		/// </summary>
		private INetworkInterface[] _netifs;
		private bool _enabled;
		private bool _useSharedInterface;
		private INetworkInterface _selectedPrimaryInterface;
		private INetworkInterface _selectedSecondaryInterface;
		/// <summary>
		/// -1 means no interface has been matched yet.
		/// </summary>
		private int _selectedPrimaryInterfaceIndex = -1;
		private int _selectedSecondaryInterfaceIndex = -1;

        public DanteNetworkConfigurationSettingViewModel()
		{
			_netConfigSetting = Context.Instance.ModelLocator.GetInstance<IDanteNetworkConfigurationSetting>();

			// This must be set before UpdateDanteNetworkInterfaces, which reads the available
			// interfaces from this setting.
			NetworkInterfaceSetting = _netConfigSetting.GetNetworkInterfaceSetting(_netConfigSetting.NetworkInterfaceSettingType);
			_useSharedInterface = (_netConfigSetting.NetworkInterfaceSettingType == DanteNetworkInterfaceSettingType.Shared);

			// Backing fields are set directly, so no change notification fires during
			// construction.
			_enabled = _netConfigSetting.Enabled;
			PrimaryInterfaces = new ObservableCollection<string>();
			// Because  PrimaryInterfaces and SecondaryInterfaces are same.
			UpdateDanteNetworkInterfaces();

			if (_netConfigSetting.Enabled)
			{
				UpdateDanteNetworkInterfaceWhenInitialized();
			}
			// A weak handler lets the configuration setting raise EnabledChanged without keeping
			// this view model alive.
			WeakEventManager<IDanteNetworkConfigurationSetting, GenericEventArgs<bool>>
				.AddHandler(_netConfigSetting, "EnabledChanged", DanteNetworkConfigurationSetting_Enabled);
		}

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					RaisePropertyChanged(() => Enabled);
				}
			}
		}

		public bool UseSharedInterface
		{
			get { return _useSharedInterface; }
			set
			{
				// The field is set first because UpdateDanteNetworkInterfaceWhenInitialized reads
				// it through GetEditedInterfaceSettingType to choose the shared or individual
				// setting.
				_useSharedInterface = value;

				UpdateDanteNetworkInterfaceWhenInitialized();
				NetworkInterfaceSetting = _netConfigSetting.GetNetworkInterfaceSetting(ToInterfaceSettingType(value));

				RaisePropertyChanged(() => UseSharedInterface);
			}
		}

		public ObservableCollection<string> PrimaryInterfaces { get; }

		public int SelectedPrimaryInterfaceIndex
		{
			get { return _selectedPrimaryInterfaceIndex; }
			set
			{
				// A -1 that differs from the current index is dropped, so a reset to -1 from the
				// view does not erase the stored choice.
				if (_selectedPrimaryInterfaceIndex != value && value == -1)
				{
					return;
				}
				_selectedPrimaryInterfaceIndex = value;
				// Slot 0 of the interface setting holds the primary interface.
				_netifSetting.SetNetworkInterfaceAt(0, _netifs[_selectedPrimaryInterfaceIndex]);
				_selectedPrimaryInterface = _netifs[_selectedPrimaryInterfaceIndex];
				RaisePropertyChanged(() => SelectedPrimaryInterface);
			}
		}

		public string SelectedPrimaryInterface
		{
			get
			{
				if (_selectedPrimaryInterface == null)
					return "";

				return _selectedPrimaryInterface.Description;
			}
		}

		public ObservableCollection<string> SecondaryInterfaces
		{
			get { return PrimaryInterfaces; }
		}

		public int SelectedSecondaryInterfaceIndex
		{
			get { return _selectedSecondaryInterfaceIndex; }
			set
			{
				if (_selectedSecondaryInterfaceIndex != value && value == -1)
				{
					return;
				}
				_selectedSecondaryInterfaceIndex = value;
				// Slot 1 of the interface setting holds the secondary interface.
				_netifSetting.SetNetworkInterfaceAt(1, _netifs[_selectedSecondaryInterfaceIndex]);
				_selectedSecondaryInterface = _netifs[_selectedSecondaryInterfaceIndex];
				RaisePropertyChanged(() => SelectedSecondaryInterface);
			}
		}

		public string SelectedSecondaryInterface
		{
			get
			{
				if (_selectedSecondaryInterface == null)
					return "";

				return _selectedSecondaryInterface.Description;
			}
		}

		private IDanteNetworkInterfaceSetting NetworkInterfaceSetting
		{
			get { return _netifSetting; }
			set
			{
				// The old setting is stopped and unsubscribed before the new one is attached, so
				// only the current setting can push NetworkInterfacesChanged here; assigning null
				// just detaches.
				if (_netifSetting != value)
				{
					if (_netifSetting != null)
					{
						_netifSetting.StopAutoReconcile();
						_netifSetting.NetworkInterfacesChanged -= Setting_NetworkInterfacesChanged;
					}
					_netifSetting = value;
					if (_netifSetting != null)
					{
						_netifSetting.NetworkInterfacesChanged += Setting_NetworkInterfacesChanged;
						_netifSetting.StartAutoReconcile();
					}
				}
			}
		}

		private void UpdateDanteNetworkInterfaceWhenInitialized()
		{
			NetworkInterfaceSetting = _netConfigSetting.GetNetworkInterfaceSetting(GetEditedInterfaceSettingType());
			UpdateDanteNetworkInterfaces();
			var interfaces = _netifSetting.NetworkInterfaces;
			// The setting must hold at least two entries, since slots 0 and 1 are both read.
			_selectedPrimaryInterface = interfaces[0];
			_selectedSecondaryInterface = interfaces[1];
			// Indices are found by matching descriptions. With no match, an index keeps its old
			// value; with duplicate descriptions, the last match wins. For example, a list A, B, C
			// with primary B and secondary C gives indices 1 and 2.
			for (var i = 0; i < PrimaryInterfaces.Count; i++)
			{
				if (PrimaryInterfaces[i] == _selectedPrimaryInterface.Description)
				{
					_selectedPrimaryInterfaceIndex = i;
				}
				if (PrimaryInterfaces[i] == _selectedSecondaryInterface.Description)
				{
					_selectedSecondaryInterfaceIndex = i;
				}
			}

			// Only the description properties are announced, because the index fields were set
			// directly.
			RaisePropertyChanged(() => SelectedPrimaryInterface);
			RaisePropertyChanged(() => SelectedSecondaryInterface);
		}

		private void UpdateDanteControllerNetworkInterfaceWhenChanged()
		{
			var interfaces = _netifSetting.NetworkInterfaces;
			// Interfaces are compared by reference, so a notification is raised only for a slot
			// whose interface object changed; the index fields are left unchanged.
			if (_selectedPrimaryInterface != interfaces[0])
			{
				_selectedPrimaryInterface = interfaces[0];
				RaisePropertyChanged(() => SelectedPrimaryInterface);
			}
			if (_selectedSecondaryInterface != interfaces[1])
			{
				_selectedSecondaryInterface = interfaces[1];
				RaisePropertyChanged(() => SelectedSecondaryInterface);
			}
		}

		public void UpdateDanteNetworkInterfaces()
		{
			PrimaryInterfaces.Clear();

			// The list is rebuilt in the same order as the collection above, so index i in both
			// refers to the same interface.
			_netifs = _netifSetting.GetAvailableNetworkInterfaces();
			foreach (var netif in _netifs)
			{
				PrimaryInterfaces.Add(netif.Description);
			}
		}

		public bool PrepareCommit()
		{
			DanteNetworkInterfaceSettingErrorReason reason;
			// On failure, NonExistentInterface and SameSubnet each show a message, and any other
			// reason just returns false.
			if (!_netConfigSetting.CanCommit(_netifSetting, out reason))
			{
				switch (reason)
				{
					case DanteNetworkInterfaceSettingErrorReason.NonExistentInterface:
						NetworkInterfaceUtility.ShowErrorMessageRelatedToNetworkInterface();
						break;
					case DanteNetworkInterfaceSettingErrorReason.SameSubnet:
						new OpenMessageBoxMessage()
							.MakeSimpleError()
							.MessageText(DanteNetworkInterfaceUtility.GetErrorMessageForSameSubnet())
							.Send();
						break;

					default:
						break;
				}

				return false;
			}

			return true;
		}

		public void Commit()
		{
			// Commit does no check of its own; PrepareCommit is where the edit is validated.
			_netConfigSetting.Commit(_netifSetting);
		}

		public void EndEdit()
		{
			// Detaching first stops auto-reconcile and unsubscribes before the model reverts the
			// edit.
			NetworkInterfaceSetting = null;
			_netConfigSetting.RevertEdit();
		}

		private DanteNetworkInterfaceSettingType GetEditedInterfaceSettingType()
		{
			return ToInterfaceSettingType(UseSharedInterface);
		}

		private static DanteNetworkInterfaceSettingType ToInterfaceSettingType(bool useSharedInterface)
		{
			return useSharedInterface ?
				DanteNetworkInterfaceSettingType.Shared : 
				DanteNetworkInterfaceSettingType.Individual;
		}

		private void DanteNetworkConfigurationSetting_Enabled(object sender, GenericEventArgs<bool> e)
		{
			DispatcherHelper.CheckBeginInvokeOnUI(() => Enabled = e.Content);
		}

		private void Setting_NetworkInterfacesChanged(object sender, EventArgs e)
		{
			DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				// The null check runs inside the queued action because EndEdit may clear the
				// setting before that action runs.
				if (_netifSetting != null && _netifSetting.NetworkInterfaces.Length > 0)
				{
					UpdateDanteControllerNetworkInterfaceWhenChanged();
				}
			});
		}
	}
}
