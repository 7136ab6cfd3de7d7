/*
 * Mirrors three display settings from the general section of the IDwlNc object passed in. They are
 * read once in the constructor and exposed as properties that raise PropertyChanged only when a
 * value actually changes; Save writes them back and persists them.
 */
using System.Threading;
using Sony.WirelessStudio.ModelInterfaces;


namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// その他の設定。
	/// </summary>
	public class OtherSetting
		: ObservableObject
		, IOtherSetting
	{
		private readonly IDwlNc dwlNc;
		private int aFPeakHoldSetting;
		private RFLevelUnit theUnitofRFLevelSetting;
		private int _attDisplayMode;

		public OtherSetting( IDwlNc iDwlNc )
		{
			dwlNc = iDwlNc;
			var general = dwlNc.General;
			AFPeakHoldSetting = general.AFPeakHoldSetting;
			// The stored int is narrowed to a byte before it becomes the enum, so only its low 8
			// bits survive; for example, 257 becomes 1.
			TheUnitofRFLevelSetting = (RFLevelUnit) (byte) general.TheUnitofRFLevelSetting;
			// The ATT mode is stored as text: null or empty gives 0, a number is taken as it is,
			// other text gives -1, and any result that is not a defined ATTDisplayMode value is
			// replaced by 0.
			var value = GetATTDisplayModeOrDefaultInt( general );
			_attDisplayMode = IsValidATTDisplayModeInt( value ) ? value : 0;
		}

		public void Save()
		{
			dwlNc.General.AFPeakHoldSetting = AFPeakHoldSetting;
			dwlNc.General.TheUnitofRFLevelSetting = (int) TheUnitofRFLevelSetting;
			// The mode is written back as its decimal integer text, the same form
			// GetATTDisplayModeOrDefaultInt parses on load.
			dwlNc.General.DisplaySettingForATTGain = ( (int) ATTDisplayMode ).ToString();
			dwlNc.Save();
		}

		/// <summary>
		/// ピーク値表示 Time [s]
		/// </summary>
		public int AFPeakHoldSetting
		{
			get
			{
				lock ( this )
				{
					return aFPeakHoldSetting;
				}
			} // get
			set // Eg.PEAK_HOLD_SETTING
			{
				lock ( this )
				{
					if ( aFPeakHoldSetting != value )
					{
						aFPeakHoldSetting = value;
						RaisePropertyChanged( "AFPeakHoldSetting" );
					}
				}
			} // set
		}

		/// <summary>
		/// 高周波レベル単位
		/// </summary>
		public RFLevelUnit TheUnitofRFLevelSetting
		{
			get
			{
				lock ( this )
				{
					return theUnitofRFLevelSetting;
				}
			} // get
			set
			{
				lock ( this )
				{
					if ( theUnitofRFLevelSetting != value )
					{
						theUnitofRFLevelSetting = value;
						RaisePropertyChanged( "TheUnitofRFLevelSetting" );
					}
				}
			} // set
		}

		/// <summary>
		/// Display setting for ATT gain.
		/// </summary>
		public ATTDisplayMode ATTDisplayMode
		{
			// CompareExchange with 0 and 0 reads the field atomically without changing it, because
			// it writes 0 only when the value is already 0.
			get => (ATTDisplayMode) Interlocked.CompareExchange( ref _attDisplayMode, 0, 0 );
			set
			{
				var intValue = (int) value;
				var old = Interlocked.CompareExchange( ref _attDisplayMode, intValue, _attDisplayMode );
				if ( intValue != old )
				{
					RaisePropertyChanged( "ATTDisplayMode" );
				}
			}
		}

		private static bool IsValidATTDisplayModeInt( int intValue ) =>
			typeof( ATTDisplayMode ).IsEnumDefined( intValue );

		private static int GetATTDisplayModeOrDefaultInt( IDwlNcGeneral dwlNcGeneral )
		{
			var strValue = dwlNcGeneral.DisplaySettingForATTGain;
			if ( string.IsNullOrEmpty( strValue ) ) return 0;

			if ( int.TryParse( strValue, out var intValue ) ) return intValue;

			// intではない文字列(Enumに不可能でない限りありえない)
			return -1;
		}
	}
}
