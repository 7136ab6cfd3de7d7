/*
 * Publishes a message on the MVVM Light default messenger. When the message carries a token, only
 * recipients registered with that token receive it. A message without a token goes to recipients
 * registered without one.
 */
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal class MessageUtility
    {
        public static void Send<TMessage>(TMessage message) where TMessage : MessageBase
        {
            var messenger = Messenger.Default;
            if (message.MessageToken == null)
            {
                messenger.Send(message);
                return;
            }
            messenger.Send(message, message.MessageToken);
        }
    }
}
