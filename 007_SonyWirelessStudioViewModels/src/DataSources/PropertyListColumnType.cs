namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Defines column type of the device property list.
    /// </summary>
    public enum PropertyListColumnType : int
    {
        /// <summary>
        /// The CH No.
        /// </summary>
        ChannelNumber = 0,

        /// <summary>
        /// The Label.
        /// </summary>
        Label,
        /// <summary>
        /// The RX IP Address.
        /// </summary>
        RxIPAddress,

        /// <summary>
        /// The PB IP Address.
        /// </summary>
        PBIPAddress,

        /// <summary>
        /// The Receiver Type.
        /// </summary>
        BaseUnitType,

        /// <summary>
        /// The PB Name.
        /// </summary>
        PBName,

        /// <summary>
        /// The PB ANT ATT A.
        /// </summary> 
        PBANTATT_a,

        /// <summary>
        /// The PB ANT ATT B.
        /// </summary> 
        PBANTATT_b,

        /// <summary>
        /// The PB ANT DC Output.
        /// </summary> 
        PBANTDCOutput,

        /// <summary>
        /// The Analog Out Level.
        /// </summary>
        AnalogOUTLevel,

        /// <summary>
        /// The AES/EBU Level.
        /// </summary>
        AESEBULVL,

        /// <summary>
        /// The Sync Source.
        /// </summary>
        PBSyncSource,

        /// <summary>
        /// The Phones Output.
        /// </summary>
        PhonesOutput,

        /// <summary>
        /// The Alert Function.
        /// </summary> 
        PBAlertfunction,

        /// <summary>
        /// The Alert SENS.
        /// </summary> 
        PBQLAlertSENS,

        /// <summary>
        /// The Receiver Type.
        /// </summary>
        ReceiverType,

        /// <summary>
        /// The Receiver Model.
        /// </summary>
        ReceiverModel,

        /// <summary>
        /// The Receiver Name.
        /// </summary>
        ReceiverName,

        /// <summary>
        /// The Dante Mode.
        /// </summary>
        DanteIDMode,

        /// <summary>
        /// The Dante ID.
        /// </summary>
        DanteID,

        /// <summary>
        /// The Band Block.
        /// </summary>
        BandBlock,

        /// <summary>
        /// The Utility Band.
        /// </summary>
        UtilityBand,

        /// <summary>
        /// The Antenna Attenuation A.
        /// </summary>
        RxANTATT_a,

        /// <summary>
        /// The Antenna Attenuation B.
        /// </summary>
        RxANTATT_b,

        /// <summary>
        /// The Antenna Attenuation C.
        /// </summary>
        RxANTATT_c,

        /// <summary>
        /// The Antenna Attenuation D.
        /// </summary> 
        RxANTATT_d,

        /// <summary>
        /// The RX ANT DC Output.
        /// </summary> 
        RxANTDCOutput,

        /// <summary>
        /// The Diversity.
        /// </summary>
        DiversitySetting,

        /// <summary>
        /// The Monitoring Mode.
        /// </summary>
        MonitoringMode,

        /// <summary>
        /// The Sync Source.
        /// </summary>
        RxSyncSource,

        /// <summary>
        /// The Delay Adjust.
        /// </summary>
        DelayAdjust,

        /// <summary>
        /// The Subout Select.
        /// </summary>
        SuboutSelect,

        /// <summary>
        /// The Alert Function.
        /// </summary> 
        RxAlertfunction,

        /// <summary>
        /// The Alert SENS.
        /// </summary> 
        RxQLAlertSENS,

        /// <summary>
        /// The Setting Lock.
        /// </summary>
        RxLock,

        /// <summary>
        /// The Band.
        /// </summary>
        ReceiverBand,

        /// <summary>
        /// The GP-CH.
        /// </summary>
        GPCH,

        /// <summary>
        /// The Frequency.
        /// </summary>
        Frequency,

        /// <summary>
        /// The Encryption.
        /// </summary>
        Encryption,

        /// <summary>
        /// The Codecmode.
        /// </summary>
        Codecmode,

        /// <summary>
        /// The Bal Output Level.
        /// </summary>
        BALOutLevel,

        /// <summary>
        /// The Analog Output Level.
        /// </summary>
        Output1Level,

        /// <summary>
        /// The Unbalance Output Attenuation.
        /// </summary>
        UNBALOutATT,

        /// <summary>
        /// The Ground Lift.
        /// </summary>
        GroundLift,

        /// <summary>
        /// The AF Output.
        /// </summary>
        AFOutput,

        /// <summary>
        /// The Channel Label.
        /// </summary>
        RXChannelLabel,

        /// <summary>
        /// The Transmitter Type.
        /// </summary>
        TransmitterType,

        /// <summary>
        /// The Transmitter Name.
        /// </summary>
        TransmitterName,

        /// <summary>
        /// The Power Save.
        /// </summary>
        PowerSave,

        /// <summary>
        /// The RF Power.
        /// </summary>
        RFPower,

        /// <summary>
        /// The Input Level.
        /// </summary>
        InputLevel,

        /// <summary>
        /// The ATT.
        /// </summary>
        ATT,

        /// <summary>
        /// The LCF.
        /// </summary>
        LCF,

        /// <summary>
        /// The Plus 48V.
        /// </summary>
        Plus48V,

        /// <summary>
        /// The Battery Display.
        /// </summary>
        BatteryDisplay,

        /// <summary>
        /// The Time.
        /// </summary>
        Time,

        /// <summary>
        /// The Internal SG.
        /// </summary>
        InternalSG,

        /// <summary>
        /// The Power SW Lock.
        /// </summary>
        PowerSWLock,

        /// <summary>
        /// The Power SW State.
        /// </summary>
        PowerSWState,

        /// <summary>
        /// The RF Remote.
        /// </summary>
        RFRemote,

        /// <summary>
        /// The enum count.
        /// </summary>
        PropertyListColumnTypeCount,

        // Columns that the property list view's code names but that this list does not show; they come after
        // the count, so no display index maps to them.
        None,
        UnbalOutAtt,
        UnbalOutAttA,
        UnbalOutAttB,
        BAL_ATT,
        Gain,
        AttA,
        AttB,
        AttC,
        AttD,
        SlotNo,
        DanteChannelLabel,
        ChannelLabelTemporaryUse,
    }
}
