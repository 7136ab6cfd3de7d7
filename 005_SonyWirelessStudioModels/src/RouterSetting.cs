using System;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// The router routing setting. Available mirrors the Layer3Switching value and is written back
	/// only by Save. Editing is allowed only in assistant mode.
	/// </summary>
	internal class RouterSetting : ObservableObject, IRouterSetting, GalaSoft.MvvmLight.ICleanup
	{
		private bool _available;
		private bool _isEditable;
		private IConfiguration _configuration;
		private IDwlNc _dwlNc;

		/// <summary>
		/// Initializes a new instance of the <see cref="RouterSetting"/> class.
		/// </summary>
		public RouterSetting()
			: this(ServiceLocator.GetInstance<IConfiguration>(), ServiceLocator.GetInstance<IDwlNc>())
		{
		}

		private readonly object _sync = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="RouterSetting"/> class.
		/// </summary>
		public RouterSetting(IConfiguration configuration, IDwlNc dwlNc)
		{
			if (configuration == null)
			{
				throw new ArgumentNullException(nameof(configuration));
			}

			if (dwlNc == null)
			{
				throw new ArgumentNullException(nameof(dwlNc));
			}

			_configuration = configuration;
			_dwlNc = dwlNc;

			// Both values are seeded from their sources here, and afterwards only the running mode
			// is tracked.
			_isEditable = GetEditable();
			_available = _dwlNc.General.Layer3Switching;

			// The weak subscription lets this object be collected while the configuration stays
			// alive. Cleanup removes the subscription explicitly.
			PropertyChangedEventHelper.ObserveWeakly(
				_configuration,
				Configuration_PropertyChanged);
		}

		/// <summary>
		/// Available
		/// </summary>
		public bool Available
		{
			get
			{
				lock (_sync)
				{
					return _available;
				}
			}

			set
			{
				lock (_sync)
				{
					if (_available == value)
					{
						return;
					}

					_available = value;
				}
			}
		}

		/// <summary>
		/// IsEditable
		/// </summary>
		public bool IsEditable
		{
			get
			{
				lock (_sync)
				{
					return _isEditable;
				}
			}

			set
			{
				lock (_sync)
				{
					if (_isEditable == value)
					{
						return;
					}

					_isEditable = value;
				}

				// Raised outside the lock so that handlers do not run while _sync is held.
				RaisePropertyChanged(nameof(IsEditable));
			}
		}

		/// <summary>
		/// Save
		/// </summary>
		public void Save()
		{
			// The value is copied into the DwlNc settings first, because Save persists whatever
			// those settings hold.
			_dwlNc.General.Layer3Switching = Available;
			_dwlNc.Save();
		}

		private static bool GetEditable(IConfiguration configuration)
		{
			// Only Offline allows editing. Every other running mode makes the setting
			// read-only.
			return configuration.RunningMode == RunningMode.Offline;
		}

		private bool GetEditable()
		{
			return GetEditable(_configuration);
		}

		private void Configuration_PropertyChanged(
			object sender,
			PropertyChangedEventArgs e)
		{
			// Other configuration changes are ignored. The IsEditable setter raises an event only
			// when the value actually flips.
			if (e.PropertyName == nameof(IConfiguration.RunningMode))
			{
				IsEditable = GetEditable();
			}
		}

		/// <summary>
		/// Release any references to other objects prior
		/// to disposal.
		/// </summary>
		public void Cleanup()
		{
			PropertyChangedEventHelper.UnobserveWeakly(
				_configuration,
				Configuration_PropertyChanged);
		}
	}
}
