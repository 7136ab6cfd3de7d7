/*
 * Builds settings objects from live devices (receiver, receiver channel, portable base unit),
 * reads them from and writes them to files, and loads them onto devices. Most methods create a
 * fresh settings object and hand it to a single-use maker, reader, writer or loader. Makers and
 * readers fill that object in place and report success as a bool. On failure the method logs an
 * error and returns null, so callers never receive a half-filled object. Writers return their bool
 * directly and loaders return an abortable task. The engine given at construction goes to every
 * reader and writer. MakeNoDataTransmitterSettingsDefault is the one method that assembles
 * settings itself, merging a base with defaults.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// デバイス設定ファイルの読み書き、デバイスへの設定配信機能を提供する
	/// </summary>
	public class DeviceSettingManager : IDeviceSettingManager
	{
		// Fields -------------------------------------------------------------------

		private static readonly ILog Log = Utilities.LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


		// Constructors -------------------------------------------------------------

		/// <summary>
		/// デバイス設定マネージャーのインスタンスを初期化する
		/// </summary>
		public DeviceSettingManager (IEngine engine)
		{
			// The engine is required because every reader and writer receives it.
			if (engine == null) {
				throw new ArgumentNullException("engine");
			}

			this.Engine = engine;
		}


		// Properties ---------------------------------------------------------------

		/// <summary>
		/// エンジンを取得する
		/// </summary>
		private IEngine Engine
		{
			get;
		}


		// Public Methods -----------------------------------------------------------

		/// <summary>
		/// 受信機デバイスから受信機設定を作成する
		/// </summary>
		public IReceiverSettings MakeReceiverSettings (IReceiver receiver)
		{
			Debug.Assert(receiver != null);

			// New objects are built on every call, so a failed Make never touches settings the
			// caller already holds.
			var baseReceiverChannelSettings = new ReceiverChannelSettings();
			var baseTransmitterSettings = new ReceiverChannelSettings();
			var receiverSettings = new ReceiverSettings(baseReceiverChannelSettings, baseTransmitterSettings);

			ReceiverSettingsMaker maker = new ReceiverSettingsMaker(receiver);
			// Make fills receiverSettings in place; on false the partly filled object is dropped
			// and null is returned.
			if (!maker.Make(receiverSettings)) {
				Log.Error("ReceiverSettingsMaker.Make failed");
				return null;
			}

			return receiverSettings;
		}

		/// <summary>
		/// 受信チャンネルから送信機設定を作成する
		/// </summary>
		public ITransmitterSettings MakeTransmitterSettings (IReceiverChannel receiverChannel)
		{
			Debug.Assert(receiverChannel != null);

			var transmitterSettings = new TransmitterSettings();

			TransmitterSettingsMaker maker = new TransmitterSettingsMaker(receiverChannel);
			if (!maker.Make(transmitterSettings)) {
				Log.Error("TransmitterSettingsMaker.Make failed");
				return null;
			}

			return transmitterSettings;
		}

		/// <summary>
		/// 受信チャンネルからNoDataクラスの送信機設定を作成する
		/// </summary>
		public ITransmitterSettings MakeNoDataTransmitterSettingsDefault (IReceiverChannel receiverChannel, ITransmitterSettings baseTransmitterSettings)
		{
			Debug.Assert(receiverChannel != null);

			var transmitterSettings = new TransmitterSettings();

			// The cast yields null if the channel has no band property of the BandCode type; the
			// method then returns null without logging, unlike the maker-based methods.
			var bandCodeProperty = receiverChannel.GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandCode>;
			if (bandCodeProperty == null) {
				return null;
			}

			// The configuration is requested for TransmitterType.Unknown on the channel's band, so
			// the defaults depend on the band alone, not on any actual transmitter.
			var transmitterConfiguration = ServiceLocator.GetInstance<ITransmitterConfigurationProvider>().Request(TransmitterType.Unknown, bandCodeProperty.Value);

			if (transmitterConfiguration == null) {
				return null;
			}

			var transmitterInformation = transmitterConfiguration.TransmitterInformation;
			// DwtInformation is always derived from the band and never copied from the base
			// settings.
			transmitterSettings.DwtInformation = transmitterInformation.ToDwtInformation(bandCodeProperty.Value);

			// Set only when the base has no transmitter type. It then forces defaults for RFPower,
			// InputLevel, AttStatus, Lcf, PhantomStatus and Lock even where the base holds data.
			// TransmitterName, PowerSave, InternalSG, Time and PowerSWState still copy any base
			// value that has data.
			bool forceDefaultValue = false;

			// Example: a base whose TransmitterType is no-data but whose RFPower holds a value
			// still gets the default RFPower, because forceDefaultValue becomes true here.
			if (baseTransmitterSettings.TransmitterType.IsNoData) {
				// The type name comes from the band's configuration, paired with the Unknown type.
				transmitterSettings.TransmitterType = new ReadOnlyDeviceProperty<TransmitterTypeInfo>(false, false, false, new TransmitterTypeInfo(TransmitterType.Unknown, transmitterConfiguration.TypeName));
				forceDefaultValue = true;
			}
			else {
				transmitterSettings.TransmitterType = baseTransmitterSettings.TransmitterType;
			}

			if (baseTransmitterSettings.TransmitterName.IsNoData) {
				// An absent name becomes an empty name.
				transmitterSettings.TransmitterName = new ReadOnlyDeviceNameProperty(false, false, false, string.Empty, string.Empty);
			}
			else {
				transmitterSettings.TransmitterName = baseTransmitterSettings.TransmitterName;
			}

			if (baseTransmitterSettings.PowerSave.IsNoData) {
				transmitterSettings.PowerSave = new ReadOnlyDeviceProperty<PowerSave>(false, false, false, PowerSave.Sleep);
			}
			else {
				transmitterSettings.PowerSave = baseTransmitterSettings.PowerSave;
			}

			if (baseTransmitterSettings.RFPower.IsNoData || forceDefaultValue) {
				var rfPowerInfo = Utilities.RFPowerUtility.GetDefaultRFPowerInfo();
				transmitterSettings.RFPower = new ReadOnlyDeviceProperty<RFPowerInfo>(false, false, false, rfPowerInfo);
			}
			else {
				transmitterSettings.RFPower = baseTransmitterSettings.RFPower;
			}

			if (baseTransmitterSettings.InputLevel.IsNoData || forceDefaultValue) {
				transmitterSettings.InputLevel = new ReadOnlyDeviceProperty<InputLevelStatus>(false, false, false, InputLevelStatus.MIC);
			}
			else {
				transmitterSettings.InputLevel = baseTransmitterSettings.InputLevel;
			}

			if (baseTransmitterSettings.AttStatus.IsNoData || forceDefaultValue) {
				// The default attenuation is the transmitter information's AttMin value.
				transmitterSettings.AttStatus = new ReadOnlyDeviceProperty<int>(false, false, false, transmitterInformation.AttMin);
			}
			else {
				transmitterSettings.AttStatus = baseTransmitterSettings.AttStatus;
			}

			if (baseTransmitterSettings.Lcf.IsNoData || forceDefaultValue) {
				// The default is the first LcfTable entry, decoded, so the table must hold at
				// least one entry.
				transmitterSettings.Lcf = new ReadOnlyDeviceProperty<ushort>(false, false, false, Utilities.LcfCoder.Decode(transmitterInformation.LcfTable[0]));
			}
			else {
				transmitterSettings.Lcf = baseTransmitterSettings.Lcf;
			}

			if (baseTransmitterSettings.PhantomStatus.IsNoData || forceDefaultValue) {
				// PhantomStatus is the only default built with true as its second flag; every
				// other default here passes false for all three flags.
				transmitterSettings.PhantomStatus = new ReadOnlyDeviceProperty<PhantomStatus>(false, true, false, PhantomStatus.Off);
			}
			else {
				transmitterSettings.PhantomStatus = baseTransmitterSettings.PhantomStatus;
			}

			if (baseTransmitterSettings.InternalSG.IsNoData) {
				transmitterSettings.InternalSG = new ReadOnlyDeviceProperty<InternalSG>(false, false, false, InternalSG.Off);
			}
			else {
				transmitterSettings.InternalSG = baseTransmitterSettings.InternalSG;
			}

			if (baseTransmitterSettings.Time.IsNoData) {
				transmitterSettings.Time = new ReadOnlyDeviceProperty<UptimeInfo>(false, false, false, UptimeInfo.Zero);
			}
			else {
				transmitterSettings.Time = baseTransmitterSettings.Time;
			}

			if (baseTransmitterSettings.Lock.IsNoData || forceDefaultValue) {
				transmitterSettings.Lock = new ReadOnlyDeviceProperty<TXLock>(false, false, false, TXLock.Unlock);
			}
			else {
				transmitterSettings.Lock = baseTransmitterSettings.Lock;
			}

			if (baseTransmitterSettings.PowerSWState.IsNoData) {
				transmitterSettings.PowerSWState = new ReadOnlyDeviceProperty<PowerSWState>(false, false, false, PowerSWState.Off);
			}
			else {
				transmitterSettings.PowerSWState = baseTransmitterSettings.PowerSWState;
			}
			// BatteryDisplay is copied as it stands, with no no-data check and no default.
			transmitterSettings.BatteryDisplay = baseTransmitterSettings.BatteryDisplay;

			return transmitterSettings;
		}

		/// <summary>
		/// ポータブルベースユニットからPortableBaseUnitSettings を作成する
		/// </summary>
		public IPortableBaseUnitSettings MakePortableBaseUnitSettings (IPortableBaseUnit portableBaseUnit)
		{
			Debug.Assert(portableBaseUnit != null);

			var settings = new PortableBaseUnitSettings();

			PortableBaseUnitSettingsMaker maker = new PortableBaseUnitSettingsMaker(portableBaseUnit);

			if (!maker.Make(settings)) {
				Log.Error("PortableBaseUnitSettingsMaker.Make failed");
				return null;
			}

			return settings;
		}

		/// <summary>
		/// 受信機設定ファイルから受信機設定を作成する
		/// </summary>
		public IReceiverSettings ReadReceiverSettingsFromFile (string filePath)
		{
			if (filePath == null) {
				throw new ArgumentNullException("filePath");
			}

			var baseReceiverChannelSettings = new ReceiverChannelSettings();
			var baseTransmitterSettings = new ReceiverChannelSettings();
			var receiverSettings = new ReceiverSettings(baseReceiverChannelSettings, baseTransmitterSettings);

			// The reader fills receiverSettings in place, like the maker in MakeReceiverSettings,
			// and null is returned on failure.
			ReceiverSettingsReader reader = new ReceiverSettingsReader(filePath, this.Engine);

			if (!reader.Read(receiverSettings)) {
				Log.Error("ReceiverSettingsReader.Read failed");
				return null;
			}

			return receiverSettings;
		}

		/// <summary>
		/// 送信機設定ファイルから送信機設定を作成する
		/// </summary>
		public ITransmitterSettings ReadTransmitterSettingsFromFile (string filePath)
		{
			var transmitterSettings = new TransmitterSettings();

			// filePath is passed to the reader unchecked, so its handling of null rests with the
			// reader.
			TransmitterSettingsReader reader = new TransmitterSettingsReader(filePath, this.Engine);
			if (!reader.Read(transmitterSettings)) {
				Log.Error("TransmitterSettingsReader.Read failed");
				return null;
			}

			return transmitterSettings;
		}

		/// <summary>
		/// ポータブル設定ファイルからポータブル設定を作成する
		/// </summary>
		public IPortableBaseUnitSettings ReadPortableBaseUnitSettingsFromFile (string filePath)
		{
			var settings = new PortableBaseUnitSettings();

			PortableBaseUnitSettingsReader reader = new PortableBaseUnitSettingsReader(filePath, this.Engine);

			if (!reader.Read(settings)) {
				Log.Error("PortableBaseUnitSettingsReader.Read failed");
				return null;
			}

			return settings;
		}

		/// <summary>
		/// 受信機設定をファイルに出力する
		/// </summary>
		public bool WriteReceiverSettingsToFile (IReceiverSettings receiverSettings, string filePath)
		{
			// The writer's result is returned as is, and nothing is logged here on failure.
			ReceiverSettingsWriter writer = new ReceiverSettingsWriter(filePath, this.Engine);

			return writer.Write(receiverSettings);
		}

		/// <summary>
		/// 送信機設定をファイルに出力する
		/// </summary>
		public bool WriteTransmitterSettingsToFile (ITransmitterSettings transmitterSettings, string filePath)
		{
			TransmitterSettingsWriter writer = new TransmitterSettingsWriter(filePath, this.Engine);

			return writer.Write(transmitterSettings);
		}

		/// <summary>
		/// ポータブル設定をファイルに出力する
		/// </summary>
		public bool WritePortableBaseUnitSettingsToFile (IPortableBaseUnitSettings pbSettings, string filePath)
		{
			PortableBaseUnitSettingsWriter writer = new PortableBaseUnitSettingsWriter(filePath, this.Engine);

			return writer.Write(pbSettings);
		}

		/// <summary>
		/// 受信機設定での設定を、受信機に配信する
		/// </summary>
		public IAbortableTask<ITaskResult> LoadReceiverSettingsToDevice (IReceiverSettings receiverSettings,
																		 IReceiver receiver)
		{
			// Loaders are created per call and do not receive the engine; the returned task is
			// passed to the caller and is not waited on here.
			ReceiverSettingsLoader loader = new ReceiverSettingsLoader();

			return loader.Load(receiverSettings, receiver);
		}

		/// <summary>
		/// 送信機設定での設定を、受信チャンネルに配信する
		/// </summary>
		public IAbortableTask<ITaskResult> LoadTransmitterSettingsToDevice (ITransmitterSettings transmitterSettings,
																			IReceiverChannel receiverChannel)
		{
			TransmitterSettingsLoader loader = new TransmitterSettingsLoader();

			return loader.Load(transmitterSettings, receiverChannel);
		}

		/// <summary>
		/// ポータブル設定での設定を、ポータブルベースユニットに配信する
		/// </summary>
		public IAbortableTask<ITaskResult> LoadPortableBaseUnitSettingsToDevice (IPortableBaseUnitSettings pbSettings, IPortableBaseUnit portableBaseUnit)
		{
			PortableBaseUnitSettingsLoader loader = new PortableBaseUnitSettingsLoader();

			return loader.Load(pbSettings, portableBaseUnit);

		}
	}
}
