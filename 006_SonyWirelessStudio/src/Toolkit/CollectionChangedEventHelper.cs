/*
 * Attaches and detaches CollectionChanged handlers on objects typed only as object, and does
 * nothing when the object does not implement INotifyCollectionChanged. Strong subscriptions add
 * the handler to the event directly. Weak ones go through WeakEventRelay, which is given callbacks
 * to hook and unhook its own OnEvent on the collection. Each Unobserve call needs the same source
 * and handler that were passed to its Observe counterpart.
 */
using System;
using System.Collections.Specialized;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// CollectionChanged イベントの購読を行う。source が INotifyCollectionChanged でない (null を含む)
    /// ときは何もしない。
    /// </summary>
    public static class CollectionChangedEventHelper
    {
        /// <summary>
        /// CollectionChanged を購読する。
        /// </summary>
        public static void Observe(object source, NotifyCollectionChangedEventHandler handler)
        {
            if (source is INotifyCollectionChanged collection)
            {
                // This direct subscription keeps the handler's target reachable for as long as the
                // collection is, until Unobserve removes it.
                collection.CollectionChanged += handler;
            }
        }

        /// <summary>
        /// Observe で購読したハンドラを外す。
        /// </summary>
        public static void Unobserve(object source, NotifyCollectionChangedEventHandler handler)
        {
            if (source is INotifyCollectionChanged collection)
            {
                collection.CollectionChanged -= handler;
            }
        }

        /// <summary>
        /// CollectionChanged を弱参照で購読する。リスナーが回収されると購読は止まる。
        /// </summary>
        public static void ObserveWeakly(object source, EventHandler<NotifyCollectionChangedEventArgs> handler)
        {
            if (source is INotifyCollectionChanged collection)
            {
                // The two lambdas capture the collection, so the relay can attach its OnEvent now
                // and detach it later. The handler passed in is not added to the event itself.
                WeakEventRelay<NotifyCollectionChangedEventArgs>.Add(collection, handler,
                    relay => collection.CollectionChanged += relay.OnEvent,
                    relay => collection.CollectionChanged -= relay.OnEvent);
            }
        }

        /// <summary>
        /// ObserveWeakly で購読したハンドラを外す。
        /// </summary>
        public static void UnobserveWeakly(object source, EventHandler<NotifyCollectionChangedEventArgs> handler)
        {
            // The source is passed through an as-cast, so a source that is not a collection
            // arrives as null.
            WeakEventRelay<NotifyCollectionChangedEventArgs>.Remove(source as INotifyCollectionChanged, handler);
        }
    }
}
