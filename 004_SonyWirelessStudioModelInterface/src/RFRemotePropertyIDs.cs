namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// RFRemote デバイスの機能を補助するプロパティのIDの集合。
    /// </summary>
    public static class RFRemotePropertyIDs
    {
        /// <summary>
        /// RFリモート。
        /// </summary>
        public static readonly string RFRemote = "RFRemote";
    }
}
