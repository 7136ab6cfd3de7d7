namespace Sony.WirelessStudio.ViewModels.Constants
{
    /// <summary>
    /// 共通の定数を管理します。
    /// </summary>
    internal static class CommonConstants
    {
        /// <summary>
        /// Unlike the other members this is a property, so each read returns the literal anew.
        /// </summary>
        public static string Cancel
        {
            get { return @"Cancel"; }
        }

        /// <summary>
        /// Display strings shared across screens; changing them changes what users see everywhere.
        /// </summary>
        public static readonly string Off = @"OFF";
        public static readonly string On = @"ON";
        public static readonly string NoData = @"NO DATA";
        public static readonly string NoFunction = @"NO FUNCTION";
        public static readonly string DefaultWindowTitle = @"Wireless Studio";

        /// <summary>
        /// The byte value that the device enums use for "no function".
        /// </summary>
        public const byte NoFunctionCastByte = 255;
    }
}
