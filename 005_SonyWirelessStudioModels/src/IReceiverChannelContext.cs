namespace Sony.WirelessStudio.Models
{
    using System.Diagnostics.CodeAnalysis;
    using Sony.WirelessStudio.ModelInterfaces;


    /// <summary>
    /// チャンネルコンテキスト
    /// </summary>
    interface IReceiverChannelContext
    {
        /// <summary>
        /// チャンネル番号
        /// </summary>
        int ChannelIndex { get; }

        /// <summary>
        /// （親からもらった）command へのショートカット
        /// </summary>
        IReceiverCommand Command { get; }

        /// <summary>
        /// （親からもらった）status へのショートカット
        /// </summary>
        IReceiverStatus RootStatus { get; }

        /// <summary>
        /// status へのショートカット
        /// </summary>
        new IReceiverChannelStatus Status { get; }

        /// <summary>
        /// コンテキスト情報一式
        /// </summary>
        IReceiverContext ReceiverContext { get; }
    }
}
