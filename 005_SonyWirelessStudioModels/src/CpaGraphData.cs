using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.Models
{
	public class CPAGraphData : ObservableObject, Sony.WirelessStudio.ModelInterfaces.ICPAGraphData
	{
		/// <summary>
		/// double.MinValue means "no highlight"; it is restored when the available list becomes
		/// empty.
		/// </summary>
		private double _highlightedChannelFrequency = double.MinValue;

		public CPAGraphData()
		{
			ActiveTVChannels = new ObservableCollection<TVChannelItem>();
			OtherWirelessSystemFrequencies = new List<double>();
			AvailableChannelFrequencies = new List<double>();
			DisabledChannelFrequencies = new List<double>();
			GuardBands = new ObservableCollection<double>();
			DetectedScanResults = new List<ScanResult>();
			
			// Default guard band choices, in this order: 0.25, 0.5, 0.125.
			GuardBands.Add(0.25);
			GuardBands.Add(0.5);
			GuardBands.Add(0.125);

			DetectThresholdLevel = new ObservableCollection<byte>();
			// Default detection threshold of 20.
			DetectThresholdLevel.Add(20);
		}

		/// <summary>
		/// Gets or sets ActiveTVChannels.
		/// </summary>
		public ObservableCollection<TVChannelItem> ActiveTVChannels { get; set; }

		/// <summary>
		/// Gets or sets OtherWirelessSystemFrequencies.
		/// </summary>
		public List<double> OtherWirelessSystemFrequencies { get; set; }

		/// <summary>
		/// Gets or sets DetectThresholdLevel.
		/// </summary>
		public ObservableCollection<byte> DetectThresholdLevel { get; set; }

		/// <summary>
		/// Gets or sets DetectedScanResults.
		/// </summary>
		public List<ScanResult> DetectedScanResults { get; set; }

		/// <summary>
		/// Gets or sets AvailableChannelFrequencies.
		/// </summary>
		public List<double> AvailableChannelFrequencies { get; set; }

		/// <summary>
		/// Gets or sets the DisabledChannelFrequencies
		/// </summary>
		public List<double> DisabledChannelFrequencies { get; set; }

		/// <summary>
		/// Gets or sets GuardBands.
		/// </summary>
		public ObservableCollection<double> GuardBands { get; set; }

		/// <summary>
		/// Occurs when OtherWirelessSystemFrequenciesChanged.
		/// </summary>
		public event EventHandler OtherWirelessSystemFrequenciesChanged;

		/// <summary>
		/// Occurs when DetectedScanResultsChanged.
		/// </summary>
		public event EventHandler DetectedScanResultsChanged;

		/// <summary>
		/// Occurs when AvailableOrDisabledChannelFrequenciesChanged.
		/// </summary>
		public event EventHandler AvailableOrDisabledChannelFrequenciesChanged;

		/// <summary>
		/// Gets or sets HighlightedChannelFrequency.
		/// </summary>
		public double HighlightedChannelFrequency
		{
			get
			{
				return _highlightedChannelFrequency;
			}
			set
			{
				// Exact double comparison, so setting the same value again raises no
				// PropertyChanged.
				if (_highlightedChannelFrequency != value)
				{
					_highlightedChannelFrequency = value;
					RaisePropertyChanged("HighlightedChannelFrequency");
				}
			}
		}

		/// <summary>
		/// Raises the Event.
		/// </summary>
		public void OnOtherWirelessSystemFrequenciesChanged()
		{
			if (OtherWirelessSystemFrequenciesChanged != null)
			{
				// Handlers receive null for both sender and args; they must not dereference
				// either.
				OtherWirelessSystemFrequenciesChanged(null, null);
			}
		}

		/// <summary>
		/// Raises the Event.
		/// </summary>
		public void OnDetectedScanResultsChanged()
		{
			if (DetectedScanResultsChanged != null)
			{
				DetectedScanResultsChanged(null, null);
			}
		}

		/// <summary>
		/// Raises the Event.
		/// </summary>
		public void OnAvailableOrDisabledChannelFrequenciesChanged()
		{
			// Clearing the highlight before raising the event lets handlers see the reset value
			// when no channels are available.
			if (AvailableChannelFrequencies.Count == 0)
			{
				HighlightedChannelFrequency = double.MinValue;
			}
			if (AvailableOrDisabledChannelFrequenciesChanged != null)
			{
				AvailableOrDisabledChannelFrequenciesChanged(null, null);
			}
		}
	}
}
