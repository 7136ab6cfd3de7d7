namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 送信機の ATT 値を表すデバイスプロパティを定義します。
    /// </summary>
    public interface IAttStatusProperty : IDeviceProperty<int>
    {
        /// <summary>
        /// Carried alongside the integer ATT value held by the base IDeviceProperty&lt;int&gt;.
        /// </summary>
        bool IsNonsense
        {
            get;
        }
    }
}
