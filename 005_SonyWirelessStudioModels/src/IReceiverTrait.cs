namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;


    /// <summary>
    /// 受信機の機能属性
    /// </summary>
    interface IReceiverTrait
    {
        /// <summary>
        /// Dante ID MODEのON/OFF
        /// </summary>
        bool SupportsDanteIDMode();

        /// <summary>
        /// Dante ID 
        /// </summary>
        bool SupportsDanteID();

        /// <summary>
        /// These Supports methods gate both the UI and the commands for each model. Check them
        /// before sending a setting.
        /// </summary>
        bool SupportsBandBlock(); // BAND BLOCK SELECTION
        bool SupportsUtilityBand(); // BAND SELECTION

        /// <summary>
        /// 指定したブランチのATT値をセットできるかを返す
        /// </summary>
        bool SupportsAntAtt(AntAttBranch branch);
        /// <summary>
        /// DC power out to the antennas.
        /// </summary>
        bool SupportsAntDCOut();
        bool SupportsDiversitySetting();
        bool SupportsMonitoringMode(); // MONITORING MODE

        /// <summary>
        /// WORD SYNC SOURCE
        /// </summary>
        bool SupportsWordSync();

        /// <summary>
        ///  DELAY ADJUST
        /// </summary>
        bool SupportsDelayAdjust();

        /// <summary>
        /// SUBOUT SELTCT
        /// </summary>
        bool SupportsSuboutSelect();
        /// <summary>
        /// Alert function setting.
        /// </summary>
        bool SupportsAlertFunctionSetting(); // ALERT FUNCTION SETTING

        bool SupportsQLSensitivity(); // QL SENSITIVITY

        /// <summary>
        /// Receiver settings lock.
        /// </summary>
        bool SupportsRXSettingLock();
        bool SupportsOutputSwap();
        bool SupportsReceiverBand(); // BAND 
        bool SupportsGroup(); // GP 
        bool SupportsChannel(); // CH 
        bool SupportsEncryption();  // ENCRYPTION 
        bool SupportsCodecMode();  // CODEC MODE
        bool SupportsAnalogOutputLevel(); // ANALOG OUTPUT LEVEL
        bool SupportsOutput1Level(); // OUTPUT1 LEVEL
        bool SupportsUnbalOutAtt();  // UNBAL OUT ATT
        bool SupportsGroundLift(); // GROUND LIFT
        bool SupportsAFOutput(); // AF OUTPUT
        bool SupportsSearchTX(); // SEARCH TX
        bool SupportsRXChannelLabel(); // CHANNEL LABEL
        /// <summary>
        /// RF remote settings.
        /// </summary>
        bool SupportsRMSetting();
    }
}
