namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The texts that the views show for the device setting values. Values without a text (the no-function and
    /// unknown markers) give an empty string; the sources show their own no-function text for those.
    /// </summary>
    internal static class DisplayNameExtension
    {
        /// <summary>
        /// Muting shows "OFF" and Unmuting "ON": the text names the state of the output, not of the
        /// mute.
        /// </summary>
        public static string ToDisplayName(this AFOutput @this) => @this switch
        {
            AFOutput.Muting => "OFF",
            AFOutput.Unmuting => "ON",
            _ => string.Empty,
        };

        /// <summary>
        /// Member names cannot hold a minus sign, so the leading "-" exists only in the text:
        /// _36dBFS_LINEAR shows "-36dBFS LINEAR".
        /// </summary>
        public static string ToDisplayName(this AesEbuLvl @this) => @this switch
        {
            AesEbuLvl._36dBFS_LINEAR => "-36dBFS LINEAR",
            AesEbuLvl._20dBFS_LINEAR => "-20dBFS LINEAR",
            AesEbuLvl._20dBFS_STEREO_LIMITER => "-20dBFS STEREO LIMITER",
            _ => string.Empty,
        };

        public static string ToDisplayName(this AnalogOutputLevel @this) => @this switch
        {
            AnalogOutputLevel.Mic => "MIC",
            AnalogOutputLevel.Line => "LINE",
            _ => string.Empty,
        };

        /// <summary>
        /// Likewise the "+" exists only in the text: Plus12V shows "+12V".
        /// </summary>
        public static string ToDisplayName(this AntDCOut @this) => @this switch
        {
            AntDCOut.Off => "OFF",
            AntDCOut.Plus9V => "+9V",
            AntDCOut.Plus12V => "+12V",
            _ => string.Empty,
        };

        public static string ToDisplayName(this CodecMode @this) => @this switch
        {
            CodecMode.Mode1 => "MODE1",
            CodecMode.Mode2 => "MODE2",
            CodecMode.Mode3 => "MODE3",
            CodecMode.Mode4 => "MODE4",
            _ => string.Empty,
        };

        public static string ToDisplayName(this DanteIDMode @this) => @this switch
        {
            DanteIDMode.YamahaID => "YAMAHA ID",
            DanteIDMode.FreeID => "FREE ID",
            _ => string.Empty,
        };

        /// <summary>
        /// Names starting with a digit carry a leading underscore; _2Ch2Diver is spelled out as
        /// "2CH 2DIVERSITY".
        /// </summary>
        public static string ToDisplayName(this DiversitySetting @this) => @this switch
        {
            DiversitySetting._2Ch2Diver => "2CH 2DIVERSITY",
            DiversitySetting._1Ch4Diver => "1CH 4DIVERSITY",
            _ => string.Empty,
        };

        /// <summary>
        /// Aes256 shows "AES256" with no space, unlike the two-word "SECURE KEY".
        /// </summary>
        public static string ToDisplayName(this EncryptionMode @this) => @this switch
        {
            EncryptionMode.Off => "OFF",
            EncryptionMode.Password => "PASSWORD",
            EncryptionMode.SecureKey => "SECURE KEY",
            EncryptionMode.Aes256 => "AES256",
            _ => string.Empty,
        };

        public static string ToDisplayName(this GroundLift @this) => @this switch
        {
            GroundLift.Ground => "GROUND",
            GroundLift.Lift => "LIFT",
            _ => string.Empty,
        };

        public static string ToDisplayName(this HPMonitorMode @this) => @this switch
        {
            HPMonitorMode.MIX => "MIX",
            HPMonitorMode.SOLO => "SOLO",
            _ => string.Empty,
        };

        public static string ToDisplayName(this IPMode @this) => @this switch
        {
            IPMode.Auto => "AUTO",
            IPMode.Manual => "MANUAL",
            _ => string.Empty,
        };

        /// <summary>
        /// "1kHz" keeps the case of its unit, unlike the upper-case texts around it.
        /// </summary>
        public static string ToDisplayName(this InternalSG @this) => @this switch
        {
            InternalSG.Off => "OFF",
            InternalSG._1kHz => "1kHz",
            _ => string.Empty,
        };

        /// <summary>
        /// Region names are in title case, not upper case like the other setting texts.
        /// </summary>
        public static string ToDisplayName(this Location @this) => @this switch
        {
            Location.Japan => "Japan",
            Location.America => "America",
            Location.Europe => "Europe",
            Location.China => "China",
            _ => string.Empty,
        };

        /// <summary>
        /// _1DividedBy2 shows "1/2" and _1Plus2 shows "1+2", symbols the member names cannot hold.
        /// </summary>
        public static string ToDisplayName(this MonitoringMode @this) => @this switch
        {
            MonitoringMode._1DividedBy2 => "1/2",
            MonitoringMode._1Plus2 => "1+2",
            MonitoringMode.DanteSolo => "DANTE SOLO",
            MonitoringMode.DanteMix => "DANTE MIX",
            _ => string.Empty,
        };

        /// <summary>
        /// Words run together in the member names are split with spaces: SplitSeparate shows "SPLIT
        /// SEPARATE".
        /// </summary>
        public static string ToDisplayName(this NetworkMode @this) => @this switch
        {
            NetworkMode.SwitchedNormal => "SWITCHED NORMAL",
            NetworkMode.Redundant => "REDUNDANT",
            NetworkMode.SplitSeparate => "SPLIT SEPARATE",
            _ => string.Empty,
        };

        public static string ToDisplayName(this OutputSwap @this) => @this switch
        {
            OutputSwap.Normal => "NORMAL",
            OutputSwap.Swap => "SWAP",
            _ => string.Empty,
        };

        public static string ToDisplayName(this PhantomStatus @this) => @this switch
        {
            PhantomStatus.Off => "OFF",
            PhantomStatus.On => "ON",
            _ => string.Empty,
        };

        public static string ToDisplayName(this QLSensitivity @this) => @this switch
        {
            QLSensitivity.High => "HIGH",
            QLSensitivity.Mid => "MID",
            QLSensitivity.Low => "LOW",
            _ => string.Empty,
        };

        public static string ToDisplayName(this RMSetting @this) => @this switch
        {
            RMSetting.Off => "OFF",
            RMSetting.On => "ON",
            RMSetting.Pairing => "PAIRING",
            _ => string.Empty,
        };

        public static string ToDisplayName(this RXSettingLock @this) => @this switch
        {
            RXSettingLock.Unlock => "UNLOCK",
            RXSettingLock.Lock => "LOCK",
            _ => string.Empty,
        };

        /// <summary>
        /// The slash of "AES/EBU" exists only in the text.
        /// </summary>
        public static string ToDisplayName(this SuboutSelect @this) => @this switch
        {
            SuboutSelect.AesEbu => "AES/EBU",
            SuboutSelect.Analog => "ANALOG",
            _ => string.Empty,
        };

        public static string ToDisplayName(this TXLock @this) => @this switch
        {
            TXLock.Unlock => "UNLOCK",
            TXLock.Power => "POWER",
            TXLock.Setting => "SETTING",
            TXLock.All => "ALL",
            _ => string.Empty,
        };

        public static string ToDisplayName(this WordSync @this) => @this switch
        {
            WordSync.Auto => "AUTO",
            WordSync.Internal => "INTERNAL",
            WordSync.External => "EXTERNAL",
            _ => string.Empty,
        };
    }
}
