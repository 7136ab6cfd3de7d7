using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// ICommandRepository のインスタンスを保持するクラスです。
    /// </summary>
    public class CommandRepository
    {
        /// <summary>
        /// ICommandRepository のインスタンスです。
        /// </summary>
        public static ICommandRepository Instance { get; set; }

        /// <summary>
        /// スタティッククラスです、インスタンス化はできません。
        /// </summary>
        private CommandRepository()
        {
        }
    }
}
