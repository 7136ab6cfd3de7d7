/*
 * Broadcasts News values to registered handlers through a private MVVM Light Messenger. Each
 * NewsMessenger owns its own Messenger, so only senders and recipients that share one instance,
 * such as Default, reach each other. The instance subscribes itself to the Messenger under the
 * "News" token when the first recipient registers, and unsubscribes when the last one leaves.
 * Incoming messages are then passed to every recipient's handler list under the instance lock.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal class NewsMessenger : INewsMessenger
    {
        #region Private Static Properties

        private static string MessageToken => "News";

        #endregion

        #region Public Static Properties

        public static NewsMessenger Default => DefaultInstance;
        /// <summary>
        /// Created once by the static constructor and shared by every caller that uses Default.
        /// </summary>
        private static readonly NewsMessenger DefaultInstance;

        #endregion

        #region Static Constructors

        static NewsMessenger()
        {
            DefaultInstance = new NewsMessenger();
        }

        #endregion

        #region Constructors

        public NewsMessenger()
        {
            CoreMessenger = new Messenger();
            RecipientInfos = new List<RecipientInfo>();
            CoreMessengerRecipientIsRegistered = false;
        }

        #endregion

        #region Private Properties

        private Messenger CoreMessenger { get; }
        private List<RecipientInfo> RecipientInfos { get; }
        private bool CoreMessengerRecipientIsRegistered { get; set; }

        #endregion

        #region Implements INewsMessenger

        /// <summary>
        /// Handlers are grouped per recipient by reference. Registering the same handler twice adds
        /// it twice, so it runs twice for each message.
        /// </summary>
        public void Register(object recipient, Action<News> action)
        {
            lock (this)
            {
                var info = RecipientInfos.Find(x => x.Recipient == recipient);
                if (info == null)
                {
                    info = new RecipientInfo(recipient);
                    RecipientInfos.Add(info);
                }
                info.Actions.Add(action);

                if (RecipientInfos.Count > 0 && !CoreMessengerRecipientIsRegistered)
                {
                    CoreMessenger.Register<NewsMessage>(this, MessageToken, OnMessageReceived);
                    CoreMessengerRecipientIsRegistered = true;
                }
            }
        }

        /// <summary>
        /// Drops all of the recipient's handlers at once. An unknown recipient is ignored, though
        /// the Messenger subscription is still released if the list is empty.
        /// </summary>
        public void Unregister(object recipient)
        {
            lock (this)
            {
                var index = RecipientInfos.FindIndex(info => info.Recipient == recipient);
                if (index != -1)
                {
                    RecipientInfos.RemoveAt(index);
                }

                if (RecipientInfos.Count == 0 && CoreMessengerRecipientIsRegistered)
                {
                    CoreMessenger.Unregister<NewsMessage>(this);
                    CoreMessengerRecipientIsRegistered = false;
                }
            }
        }

        /// <summary>
        /// With no recipients registered the instance is not subscribed, so a message sent then
        /// reaches no handler.
        /// </summary>
        public void Send(News news)
        {
            CoreMessenger.Send(new NewsMessage(news), MessageToken);
        }

        #endregion

        #region Minor Types

        private class RecipientInfo
        {
            #region Constructors

            public RecipientInfo(object recipient)
            {
                Recipient = recipient;
                Actions = new List<Action<News>>();
            }

            #endregion

            #region Public Properties

            public object Recipient { get; }
            public List<Action<News>> Actions { get; }

            #endregion
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handlers run in registration order, recipient by recipient, while the lock is held, so
        /// Register and Unregister calls from other threads wait until delivery ends.
        /// </summary>
        private void OnMessageReceived(NewsMessage msg)
        {
            lock (this)
            {
                foreach (var info in RecipientInfos)
                {
                    foreach (var action in info.Actions)
                    {
                        action(msg.Content);
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Wraps a News value as the payload type the Messenger routes by.
    /// </summary>
    internal class NewsMessage : GenericMessage<News>
    {
        #region Constructors

        public NewsMessage(News news) :
            base(news)
        {
            // NO-OP
        }

        #endregion
    }
}
