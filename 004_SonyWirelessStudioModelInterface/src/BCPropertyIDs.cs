using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// BC デバイスの機能を補助するプロパティのIDの集合。
    /// </summary>
    public static class BCPropertyIDs
    {
        /// <summary>
        /// BC の ChargeMode のプロパティを操作するためのキー。
        /// </summary>
        public static readonly string ChargeMode = "BC.ChargeMode";
    }
}
