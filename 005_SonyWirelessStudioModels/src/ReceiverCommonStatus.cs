/*
 * Holds one receiver's shared status values as observable properties that can be read and written
 * from several threads. Every property reads and writes its field under a single per-instance
 * lock. A setter stores a value only when it differs from the current one, then raises the change
 * notification after releasing the lock, so repeated writes of the same value stay silent.
 * Defaults mark each value as unknown, no-function, zero or null until the first write arrives.
 * IsPowerSwOn maps a channel index onto the two per-channel power flags, and the internal DeviceID
 * only tags log entries written when the QL sensitivity changes.
 */
using System;
using System.Net;

using Sony.WirelessStudio;


namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// Represents a receiver's common status.
	/// </summary>
	public class ReceiverCommonStatus :
		ObservableObject,
		Sony.WirelessStudio.ModelInterfaces.IReceiverCommonStatus
	{
        #region Fields

        /// <summary>
        /// Shared by every instance and named after this class; in this class only the
        /// QLSensitivity setter writes to it.
        /// </summary>
        private static readonly log4net.ILog Log = Utilities.LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Byte fields start at 0, so a first write of 0 counts as no change and raises no
		/// notification, while a first write of 1 stores 1 and notifies once.
		/// </summary>
		private byte commonAlert = Byte.MinValue;
		private byte commonError = Byte.MinValue;
		private AntAtt antAttA = AntAtt.Unknown;
		private AntAtt antAttB = AntAtt.Unknown;
		private AntDCOut antDCOut = AntDCOut.Unknown;
		/// <summary>
		/// Fields without an initializer, here and for qlSensitivity and redundantIPMode, start at
		/// the enum default, the value with underlying number 0, whatever that member is called.
		/// </summary>
		private WordSync wordSync;
		private WordSyncStatus wordSyncStatus;
		private BandCode bandCode = BandCode.Unknown;
		private bool delayAdjust = false;
		/// <summary>
		/// Strings start as null; a later write of an empty string differs from null and does raise
		/// a notification.
		/// </summary>
		private string receiverName = null;
		private AlertFunctionSetting alertFunctionSetting = AlertFunctionSetting.AllUnknown;
		private byte maskedCommonAlert = Byte.MinValue;
		private BandBlockCode bandBlockCode = BandBlockCode.Unknown;
		private byte powerSWState = Byte.MinValue;
		private bool isPowerSwCH1 = false;
		private bool isPowerSwCH2 = false;
		private QLSensitivity qlSensitivity;
		private string danteID = null;
		private byte antAttV2_a = Byte.MinValue;
		private byte antAttV2_b = Byte.MinValue;
		private byte antAttV2_c = Byte.MinValue;
		private byte antAttV2_d = Byte.MinValue;
		/// <summary>
		/// Several settings start at NoFunction rather than Unknown; the setters treat both alike,
		/// as plain values to compare against.
		/// </summary>
		private DiversitySetting diversitySetting = DiversitySetting.NoFunction;
		private MonitoringMode monitoringMode = MonitoringMode.NoFunction;
		private SuboutSelect suboutSelect = SuboutSelect.NoFunction;
		private OutputSwap outputSwap = OutputSwap.Unknown;
		private RXSettingLock rxSettingLock = RXSettingLock.NoFunction;
		private NetworkMode networkMode = NetworkMode.NoFunction;
		private IPMode rxIPMode = IPMode.NoFunction;
		/// <summary>
		/// Address and mask fields stay null until a value is written, so readers must allow for
		/// null.
		/// </summary>
		private IPAddress rxIPAddress = null;
		private IPAddress rxSubnetMask = null;
		private IPMode danteIPMode = IPMode.NoFunction;
		private IPAddress danteIPAddress = null;
		private IPAddress danteSubnetMask = null;
		private AutoFreqChangeSetting autoFreqChangeSetting = AutoFreqChangeSetting.NoFunction;
		private DanteIDMode danteIDMode = DanteIDMode.Unknown;
		private OutputSwapState outputSwapState = OutputSwapState.NoFunction;
		private IPMode redundantIPMode;
		private IPAddress redundantIPAddress = null;
		private IPAddress redundantSubnetMask = null;
		/// <summary>
		/// Starts as DeviceIdentifier.Empty, which is also what the QL sensitivity log line shows
		/// until an identifier is assigned.
		/// </summary>
		private DeviceIdentifier deviceID = DeviceIdentifier.Empty;
		#endregion

		/// <summary>
		/// Instanciates new object.
		/// </summary>
		public ReceiverCommonStatus()
		{
		}

		#region Public properties
		/// <summary>
		/// Gets or sets the common alert.
		/// </summary>
		public byte CommonAlert
		{
			// Reads take the same lock as writes, so a reader never overlaps a setter's
			// compare-and-store on this instance.
			get
			{
				lock (this)
				{
					return this.commonAlert;
				}
			}
			set
			{
				// Carries the outcome of the comparison out of the locked block, so the
				// notification can be raised after the lock is released.
				bool hasChanged = false;

				// Every property of this instance locks on the instance itself, so all of them
				// serialize against each other and against any other code that locks this object.
				lock (this)
				{
					if (this.commonAlert != value)
					{
						this.commonAlert = value;
						hasChanged = true;
					}
				}

				// Raised outside the lock so handlers run without blocking other threads' access
				// to this instance; as a result, two racing setters may notify in a different
				// order than they stored their values.
				if (hasChanged == true)
				{
					// The literal must match the property name exactly; renaming the property
					// without updating this string means listeners keyed on the name no longer
					// match.
					this.RaisePropertyChanged("CommonAlert");
				}
			}
		}

		/// <summary>
		/// Gets or sets the common error.
		/// </summary>
		public byte CommonError
		{
			get
			{
				lock (this)
				{
					return this.commonError;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.commonError != value)
					{
						this.commonError = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("CommonError");
				}
			}
		}

		/// <summary>
		/// Gets or sets the word sync.
		/// </summary>
		public WordSync WordSync
		{
			get
			{
				lock (this)
				{
					return this.wordSync;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// Enum values compare by underlying number, so any cast value, even one
					// without a named member, is stored and notified like a named one.
					if (this.wordSync != value)
					{
						this.wordSync = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("WordSync");
				}
			}
		}

		/// <summary>
		/// Gets or sets the word sync status.
		/// </summary>
		public WordSyncStatus WordSyncStatus
		{
			get
			{
				lock (this)
				{
					return this.wordSyncStatus;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.wordSyncStatus != value)
					{
						this.wordSyncStatus = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("WordSyncStatus");
				}
			}
		}

		/// <summary>
		/// Gets or sets the AF-A antenna attenuation.
		/// </summary>
		public AntAtt AntAttA
		{
			get
			{
				lock (this)
				{
					return this.antAttA;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// A and B attenuation start as Unknown, so the first reported value notifies
					// unless it is Unknown itself.
					if (this.antAttA != value)
					{
						this.antAttA = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("AntAttA");
				}
			}
		}

		/// <summary>
		/// Gets or sets the AF-B antenna attenuation.
		/// </summary>
		public AntAtt AntAttB
		{
			get
			{
				lock (this)
				{
					return this.antAttB;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.antAttB != value)
					{
						this.antAttB = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("AntAttB");
				}
			}
		}

		/// <summary>
		/// Gets or sets the antenna DCOut voltage.
		/// </summary>
		public AntDCOut AntDCOut
		{
			get
			{
				lock (this)
				{
					return this.antDCOut;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.antDCOut != value)
					{
						this.antDCOut = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("AntDCOut");
				}
			}
		}

		/// <summary>
		/// Gets or sets the band code.
		/// </summary>
		public BandCode BandCode
		{
			get
			{
				lock (this)
				{
					return this.bandCode;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.bandCode != value)
					{
						this.bandCode = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("BandCode");
				}
			}
		}

		/// <summary>
		/// Gets or sets the delay adjust.
		/// </summary>
		public bool DelayAdjust
		{
			get
			{
				lock (this)
				{
					return this.delayAdjust;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// The flag starts false, so only a write of true raises the first
					// notification.
					if (this.delayAdjust != value)
					{
						this.delayAdjust = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("DelayAdjust");
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of receiver.
		/// </summary>
		public string ReceiverName
		{
			get
			{
				lock (this)
				{
					return this.receiverName;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// String inequality compares text, not references, so a new string with the
					// same characters raises no notification.
					if (this.receiverName != value)
					{
						this.receiverName = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("ReceiverName");
				}
			}
		}

		/// <summary>
		/// Gets or sets the state of the alert function.
		/// </summary>
		public AlertFunctionSetting AlertFunctionSetting
		{
			get
			{
				lock (this)
				{
					return this.alertFunctionSetting;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.alertFunctionSetting != value)
					{
						this.alertFunctionSetting = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("AlertFunctionSetting");
				}
			}
		}

		/// <summary>
		/// Gets or sets the masked common alert.
		/// </summary>
		public byte MaskedCommonAlert
		{
			get
			{
				lock (this)
				{
					return this.maskedCommonAlert;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// Kept separately from CommonAlert; nothing in this class derives one from the
					// other, so writers update each on its own.
					if (this.maskedCommonAlert != value)
					{
						this.maskedCommonAlert = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("MaskedCommonAlert");
				}
			}
		}

		/// <summary>
		/// Gets or sets the band block code.
		/// </summary>
		public BandBlockCode BandBlockCode
		{
			get
			{
				lock (this)
				{
					return this.bandBlockCode;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.bandBlockCode != value)
					{
						this.bandBlockCode = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("BandBlockCode");
				}
			}
		}

		/// <summary>
		/// Gets or sets the power switch state.
		/// </summary>
		public byte PowerSWState
		{
			get
			{
				lock (this)
				{
					return this.powerSWState;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// The combined switch byte and the two per-channel flags are independent
					// fields; nothing here keeps them consistent, so setting one does not change
					// the others.
					if (this.powerSWState != value)
					{
						this.powerSWState = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("PowerSWState");
				}
			}
		}

		/// <summary>
		/// Gets or sets the Ch.1 power switch state.
		/// </summary>
		public bool IsPowerSwCH1
		{
			get
			{
				lock (this)
				{
					return this.isPowerSwCH1;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// This flag is what IsPowerSwOn returns for channel index 0.
					if (this.isPowerSwCH1 != value)
					{
						this.isPowerSwCH1 = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("IsPowerSwCH1");
				}
			}
		}

		/// <summary>
		/// Gets or sets the IsPowerSwCH2 value.
		/// </summary>
		public bool IsPowerSwCH2
		{
			get
			{
				lock (this)
				{
					return this.isPowerSwCH2;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// This flag is what IsPowerSwOn returns for channel index 1.
					if (this.isPowerSwCH2 != value)
					{
						this.isPowerSwCH2 = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("IsPowerSwCH2");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the QL Sensitivity value.
		/// </summary>
		public QLSensitivity QLSensitivity
		{
			get
			{
				lock (this)
				{
					return this.qlSensitivity;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// The log line is written before the assignment so the first argument still
					// holds the old value; a change from one sensitivity to another logs both
					// values and the device.
					if (this.qlSensitivity != value)
					{
						// DeviceID takes the same lock again, and Monitor locks are re-entrant on
						// the owning thread, so this nested read does not deadlock; the log call
						// runs while the lock is held and delays other access to this instance.
						Log.InfoFormat("{0} -> {1} : {2}",
							this.qlSensitivity,
							value,
							DeviceID);
						this.qlSensitivity = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("QLSensitivity");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the Dante ID value.
		/// </summary>
		public string DanteID
		{
			get
			{
				lock (this)
				{
					return this.danteID;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.danteID != value)
					{
						this.danteID = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("DanteID");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the antAttV2_a value.
		/// </summary>
		public byte AntAttV2_a
		{
			get
			{
				lock (this)
				{
					return this.antAttV2_a;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// The four V2 attenuation values are raw bytes, independent of the AntAttA and
					// AntAttB enum properties; nothing here converts between them.
					if (this.antAttV2_a != value)
					{
						this.antAttV2_a = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("AntAttV2_a");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the antAttV2_b value.
		/// </summary>
		public byte AntAttV2_b
		{
			get
			{
				lock (this)
				{
					return this.antAttV2_b;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.antAttV2_b != value)
					{
						this.antAttV2_b = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("AntAttV2_b");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the antAttV2_c value.
		/// </summary>
		public byte AntAttV2_c
		{
			get
			{
				lock (this)
				{
					return this.antAttV2_c;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.antAttV2_c != value)
					{
						this.antAttV2_c = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("AntAttV2_c");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the antAttV2_d value.
		/// </summary>
		public byte AntAttV2_d
		{
			get
			{
				lock (this)
				{
					return this.antAttV2_d;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.antAttV2_d != value)
					{
						this.antAttV2_d = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("AntAttV2_d");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the diversity setting.
		/// </summary>
		public DiversitySetting DiversitySetting
		{
			get
			{
				lock (this)
				{
					return this.diversitySetting;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.diversitySetting != value)
					{
						this.diversitySetting = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("DiversitySetting");
				}
			}
		}

		/// <summary>
		/// Gets or sets the monitoring mode.
		/// </summary>
		public MonitoringMode MonitoringMode
		{
			get
			{
				lock (this)
				{
					return this.monitoringMode;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.monitoringMode != value)
					{
						this.monitoringMode = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("MonitoringMode");
				}
			}
		}

		/// <summary>
		/// Gets or sets the suboutput select setting.
		/// </summary>
		public SuboutSelect SuboutSelect
		{
			get
			{
				lock (this)
				{
					return this.suboutSelect;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.suboutSelect != value)
					{
						this.suboutSelect = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("SuboutSelect");
				}
			}
		}

		/// <summary>
		/// Gets or sets the output swap setting.
		/// </summary>
		public OutputSwap OutputSwap
		{
			get
			{
				lock (this)
				{
					return this.outputSwap;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.outputSwap != value)
					{
						this.outputSwap = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("OutputSwap");
				}
			}
		}

		/// <summary>
		/// Gets or sets the RX setting lock.
		/// </summary>
		public RXSettingLock RXSettingLock
		{
			get
			{
				lock (this)
				{
					return this.rxSettingLock;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.rxSettingLock != value)
					{
						this.rxSettingLock = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("RXSettingLock");
				}
			}
		}

		/// <summary>
		/// Gets or sets the network mode.
		/// </summary>
		public NetworkMode NetworkMode
		{
			get
			{
				lock (this)
				{
					return this.networkMode;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.networkMode != value)
					{
						this.networkMode = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("NetworkMode");
				}
			}
		}

		/// <summary>
		/// Gets or sets the RX IP mode.
		/// </summary>
		public IPMode RXIPMode
		{
			get
			{
				lock (this)
				{
					return this.rxIPMode;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// IP mode fields use the plain enum comparison; only the address and mask
					// properties switch to object.Equals.
					if (this.rxIPMode != value)
					{
						this.rxIPMode = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("RXIPMode");
				}
			}
		}

		/// <summary>
		/// Gets or sets the RX IP Address.
		/// </summary>
		public IPAddress RXIPAddress
		{
			get
			{
				lock (this)
				{
					return this.rxIPAddress;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// object.Equals treats two nulls as equal and null versus an address as a
					// change, and otherwise calls IPAddress.Equals, which compares the address
					// value; writing a new instance holding the same address raises nothing, while
					// clearing it to null notifies.
					if (false == object.Equals(this.rxIPAddress, value))
					{
						// The reference is stored as given, so the getter hands back the same
						// instance the setter received.
						this.rxIPAddress = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("RXIPAddress");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the RX Subnet Mask.
		/// </summary>
		public IPAddress RXSubnetMask
		{
			get
			{
				lock (this)
				{
					return this.rxSubnetMask;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (false == object.Equals(this.rxSubnetMask, value))
					{
						this.rxSubnetMask = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("RXSubnetMask");
				}
			}
		}

		/// <summary>
		/// Gets or sets the Dante IP mode.
		/// </summary>
		public IPMode DanteIPMode
		{
			get
			{
				lock (this)
				{
					return this.danteIPMode;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.danteIPMode != value)
					{
						this.danteIPMode = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("DanteIPMode");
				}
			}
		}

		/// <summary>
		/// Gets or sets the Dante IP Address.
		/// </summary>
		public IPAddress DanteIPAddress
		{
			get
			{
				lock (this)
				{
					return this.danteIPAddress;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// Same null-aware value comparison as RXIPAddress, applied to the Dante
					// address.
					if (false == object.Equals(this.danteIPAddress, value))
					{
						this.danteIPAddress = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("DanteIPAddress");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the Dante Subnet Mask.
		/// </summary>
		public IPAddress DanteSubnetMask
		{
			get
			{
				lock (this)
				{
					return this.danteSubnetMask;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (false == object.Equals(this.danteSubnetMask, value))
					{
						this.danteSubnetMask = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("DanteSubnetMask");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the RedundantIPMode.
		/// </summary>
		public IPMode RedundantIPMode
		{
			get
			{
				lock (this)
				{
					return this.redundantIPMode;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// Unlike the RX and Dante modes, this mode has no initializer, so it starts at
					// the enum default rather than NoFunction.
					if (this.redundantIPMode != value)
					{
						this.redundantIPMode = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("RedundantIPMode");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the RedundantIPAddress.
		/// </summary>
		public IPAddress RedundantIPAddress
		{
			get
			{
				lock (this)
				{
					return this.redundantIPAddress;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// The redundant address and mask use the same null-aware value comparison as
					// the RX and Dante pairs.
					if (false == object.Equals(this.redundantIPAddress, value))
					{
						this.redundantIPAddress = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("RedundantIPAddress");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the Redundant Subnet Mask.
		/// </summary>
		public IPAddress RedundantSubnetMask
		{
			get
			{
				lock (this)
				{
					return this.redundantSubnetMask;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (false == object.Equals(this.redundantSubnetMask, value))
					{
						this.redundantSubnetMask = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("RedundantSubnetMask");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the AutoFreqChangeSetting.
		/// </summary>
		public AutoFreqChangeSetting AutoFreqChangeSetting
		{
			get
			{
				lock (this)
				{
					return this.autoFreqChangeSetting;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					if (this.autoFreqChangeSetting != value)
					{
						this.autoFreqChangeSetting = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("AutoFreqChangeSetting");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the DanteIDMode.
		/// </summary>
		public DanteIDMode DanteIDMode
		{
			get
			{
				lock (this)
				{
					return this.danteIDMode;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// DanteIDMode starts as Unknown while DanteID itself starts as null; the two
					// are set independently.
					if (this.danteIDMode != value)
					{
						this.danteIDMode = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("DanteIDMode");
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the OutputSwapState.
		/// </summary>
		public OutputSwapState OutputSwapState
		{
			get
			{
				lock (this)
				{
					return this.outputSwapState;
				}
			}
			set
			{
				bool hasChanged = false;

				lock (this)
				{
					// OutputSwapState is a separate field from OutputSwap; they start at different
					// defaults, NoFunction and Unknown, and are written independently.
					if (this.outputSwapState != value)
					{
						this.outputSwapState = value;
						hasChanged = true;
					}
				}

				if (hasChanged == true)
				{
					this.RaisePropertyChanged("OutputSwapState");
				}
			}
		}
	
		/// <summary>
		/// Indicates whether the power switch of the specified channel is in <c>On</c>
		/// state.
		/// </summary>
		/// <param name="channelIndex">Index of the channel whose power
		/// switch state is queried.</param>
		/// <returns>
		/// <c>true</c> if the power switch of the specified channel is in
		/// <c>On</c> state; otherwise, <c>false</c>
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// The parameter <paramref name="channelIndex"/> is invalid.
		/// </exception>
		public bool IsPowerSwOn(int channelIndex)
		{
			// Channel indexes are zero-based, so 0 reads Ch.1 and 1 reads Ch.2; each branch goes
			// through the property, so the read takes the lock.
			switch (channelIndex)
			{
				case 0:
					return this.IsPowerSwCH1;

				case 1:
					return this.IsPowerSwCH2;

				default:
					// Any other index, such as 2 or -1, throws ArgumentException rather than
					// ArgumentOutOfRangeException.
					throw new ArgumentException("Invalid channel index.", "channelIndex");
			}
		}
	
		/// <summary>
		/// Internal and outside the notified set: it raises no change notification and is read in
		/// this class only to tag the QL sensitivity log line.
		/// </summary>
		internal DeviceIdentifier DeviceID
		{
			get
			{
				lock (this)
				{
					return this.deviceID;
				}
			}
			set
			{
				lock (this)
				{
					// The comparison only guards the assignment; storing an equal value would give
					// the same result, and no notification follows either way.
					if (this.deviceID != value)
					{
						this.deviceID = value;
					}
				}
			}
		}
	
		#endregion
	}
}
