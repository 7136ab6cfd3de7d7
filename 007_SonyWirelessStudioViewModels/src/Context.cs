using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// IContext のインスタンスを保持するクラスです。
    /// </summary>
    public class Context
    {
        /// <summary>
        /// IContext のインスタンスです。
        /// </summary>
        public static IContext Instance { get; set; }
    }
}
