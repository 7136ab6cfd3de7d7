namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;


    /// <summary>
    /// コンテキスト
    /// </summary>
    /// <remarks>
    /// 受信機の固有情報をまとめたもの
    /// </remarks>
    interface IReceiverContext : IDeviceContext
    {
        /// <summary>
        /// コマンド
        /// </summary>
        new IReceiverCommand Command { get; }

        /// <summary>
        /// ステータス
        /// </summary>
        new IReceiverStatus Status { get; }

        /// <summary>
        /// トレイト（機能属性）
        /// </summary>
        IReceiverTrait Trait { get; }
    }
}
