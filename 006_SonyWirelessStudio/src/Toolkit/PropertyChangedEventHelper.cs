using System;
using System.ComponentModel;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// PropertyChanged イベントの購読を行う。source が INotifyPropertyChanged でない (null を含む) ときは何もしない。
    /// </summary>
    public static class PropertyChangedEventHelper
    {
        /// <summary>
        /// PropertyChanged を購読する。
        /// </summary>
        public static void Observe(this object source, PropertyChangedEventHandler handler)
        {
            if (source is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += handler;
            }
        }

        /// <summary>
        /// Observe で購読したハンドラを外す。
        /// </summary>
        public static void Unobserve(this object source, PropertyChangedEventHandler handler)
        {
            if (source is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged -= handler;
            }
        }

        /// <summary>
        /// PropertyChanged を弱参照で購読する。source はハンドラの対象 (リスナー) を生かし続けず、
        /// リスナーが回収されると購読は止まる。
        /// </summary>
        public static void ObserveWeakly(this object source, EventHandler<PropertyChangedEventArgs> handler)
        {
            if (source is INotifyPropertyChanged notifier)
            {
                // Each call adds a new relay, so observing twice calls the handler twice until
                // UnobserveWeakly is called twice. The lambdas capture notifier so the relay can
                // later unsubscribe itself from the same object.
                WeakEventRelay<PropertyChangedEventArgs>.Add(notifier, handler,
                    relay => notifier.PropertyChanged += relay.OnEvent,
                    relay => notifier.PropertyChanged -= relay.OnEvent);
            }
        }

        /// <summary>
        /// ObserveWeakly で購読したハンドラを外す。
        /// </summary>
        public static void UnobserveWeakly(this object source, EventHandler<PropertyChangedEventArgs> handler)
        {
            // A source that is not a notifier becomes null here, which Remove ignores, matching
            // the no-op in ObserveWeakly.
            WeakEventRelay<PropertyChangedEventArgs>.Remove(source as INotifyPropertyChanged, handler);
        }
    }
}
