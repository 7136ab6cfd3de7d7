using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The base of the messages that view-models send to the application and the views: each carries the token
    /// that its receivers register with.
    /// </summary>
    public abstract class MessageBase
    {
        protected MessageBase(string messageToken)
        {
            MessageToken = messageToken;
        }

        public string MessageToken { get; }
    }

    public static class MessageExtension
    {
        /// <summary>
        /// Sends the message with its own token on the default messenger and returns it, so that the sender can
        /// read what the receiver wrote back.
        /// </summary>
        public static TMessage Send<TMessage>(this TMessage message) where TMessage : MessageBase
        {
            MessageUtility.Send(message);
            return message;
        }

        /// <summary>
        /// Sends the message with the given token and returns it.
        /// </summary>
        public static TMessage Send<TMessage>(this TMessage message, string token) where TMessage : MessageBase
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(message, token);
            return message;
        }
    }
}
