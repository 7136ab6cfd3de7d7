using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスに発生する可能性のあるアラートの種類を表します。
    /// </summary>
    public enum DeviceAlertType
    {
        /// <summary>
        /// 未知のアラート
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 同期外れ
        /// </summary>
        WordSyncLost,

        /// <summary>
        /// FAN回転数の異常
        /// </summary>
        FANOutOfOrder,

        /// <summary>
        /// 左側ヘッドホンの音声入力レベルの異常
        /// </summary>
        HeadphoneLeftOverload,

        /// <summary>
        /// 右側ヘッドホンの音声入力レベルの異常
        /// </summary>
        HeadphoneRightOverload,

        /// <summary>
        /// ヘッドホンの音声入力レベルの異常
        /// </summary>
        HeadphoneBothOverload,

        /// <summary>
        /// アンテナDCアウトの過電流検出
        /// </summary>
        AntDCOutOvercurrent,

        /// <summary>
        /// 通信分断
        /// </summary>
        CommunicationTimeout,

        /// <summary>
        /// CPUのEEPROM読出しエラー
        /// </summary>
        CpuEeprom,
        /// <summary>
        /// Members take implicit values counted from Unknown = 0, so RFEeprom is 9. Inserting or
        /// reordering a member shifts every later value. Add new ones at the end if these values
        /// are stored or exchanged. Add returns false when the type is already present, and Remove
        /// returns false when it is absent. AlertAdded and AlertRemoved carry the alert type.
        /// </summary>
        RFEeprom,

        /// <summary>
        /// Dante Monitoringが無効
        /// </summary>
        DanteMonitoringDisabled,

        /// <summary>
        /// RFのPLL同期外れ
        /// </summary>
        PLLOutOfOrder,

        /// <summary>
        /// 送信機電池の低下
        /// </summary>
        TransmitterBatteryLow,

        /// <summary>
        /// 送受信機の間のEncryption不整合検出
        /// </summary>
        EncryptionUnmatch,

        /// <summary>
        /// 送受信機の間のCodec Mode不整合検出
        /// </summary>
        CodecModeUnmatch,

        /// <summary>
        /// RF入力レベル低下
        /// </summary>
        RFLow,

        /// <summary>
        /// RF入力レベルオーバー
        /// </summary>
        RFOver,

        /// <summary>
        /// QL低下
        /// </summary>
        QLLow,

        /// <summary>
        /// AFピーク検出
        /// </summary>
        AFPeak,

        /// <summary>
        /// 受信機AのANT_DCアウト電流異常検出
        /// </summary>
        AntADCOutOvercurrent,

        /// <summary>
        /// 受信機BのANT_DCアウト電流異常検出
        /// </summary>
        AntBDCOutOvercurrent,

        /// <summary>
        /// EEPROM読出しエラー
        /// </summary>
        Eeprom,

        /// <summary>
        /// 充電器の低温警告検出
        /// </summary>
        BCLowTemperature,

        /// <summary>
        /// 充電器の高温警告検出
        /// </summary>
        BCHighTemperature,

        /// <summary>
        /// 充電器の過電圧検出
        /// </summary>
        BCOverVoltage,

        /// <summary>
        /// 特定スロットの充電異常検出
        /// </summary>
        ChargingError,

        /// <summary>
        /// Dante Via Settingが無効
        /// </summary>
        DanteVSDisabled
    }

    /// <summary>
    /// デバイスアラートを表します。
    /// </summary>
    public interface IDeviceAlertStatus
    {
        /// <summary>
        /// デバイスアラートが追加された時のイベント。
        /// </summary>
        event EventHandler<GenericEventArgs<DeviceAlertType>> AlertAdded;

        /// <summary>
        /// デバイスアラートが削除された時のイベント。
        /// </summary>
        event EventHandler<GenericEventArgs<DeviceAlertType>> AlertRemoved;

        /// <summary>
        /// 指定したデバイスアラートが存在するかどうかを判断します。
        /// </summary>
        /// <param name="alertType">デバイスアラートの種類</param>
        /// <returns>存在する場合は <see langword="true" />、存在しない場合は<see langword="false" /></returns>
        bool Contains(DeviceAlertType alertType);

        /// <summary>
        /// 指定した種類のデバイスアラートを追加します。
        /// </summary>
        /// <param name="alertType">追加する種類</param>
        /// <returns>種類が追加された場合は <see langword="true" />、すでに存在していた場合は <see langword="false" /></returns>
        bool Add(DeviceAlertType alertType);

        /// <summary>
        /// 指定した種類のデバイスアラートを削除します。
        /// </summary>
        /// <param name="alertType">削除する種類</param>
        /// <returns>削除した場合は <see langword="true" />、存在しない場合は<see langword="false" /></returns>
        bool Remove(DeviceAlertType alertType);
    }
}
