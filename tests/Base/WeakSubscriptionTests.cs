/*
 * Checks the weak event helpers. A handler subscribed through ObserveWeakly must stop firing once
 * its target is garbage collected, and it must leave the source's invocation list. UnobserveWeakly
 * must detach a handler built from the same target and method.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Sony.WirelessStudio.Toolkit;
using Xunit;

namespace Sony.WirelessStudio.Tests.Base
{
    public class WeakSubscriptionTests
    {
        private class Source : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public int SubscriberCount => PropertyChanged?.GetInvocationList().Length ?? 0;

            public void Raise() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
        }

        private class Listener
        {
            /// <summary>
            /// The count is static so it survives the listener being collected; each test resets it
            /// before use.
            /// </summary>
            public static int Calls;

            public void OnPropertyChanged(object sender, PropertyChangedEventArgs e) => Calls++;

            public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Calls++;
        }

        /// <summary>
        /// NoInlining keeps the listener local to this frame, so nothing in the test method still
        /// refers to it when the collector runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SubscribeTemporaryListener(Source source, ObservableCollection<int> collection)
        {
            var listener = new Listener();
            source.ObserveWeakly(listener.OnPropertyChanged);
            CollectionChangedEventHelper.ObserveWeakly(collection, listener.OnCollectionChanged);
            source.Raise();
            collection.Add(1);
        }

        [Fact]
        public void WeakSubscriptionStopsOnceTheListenerIsCollected()
        {
            var source = new Source();
            var collection = new ObservableCollection<int>();
            Listener.Calls = 0;
            SubscribeTemporaryListener(source, collection);
            Assert.Equal(2, Listener.Calls);

            // Collect, wait for finalizers, then collect again, so the listener is surely
            // reclaimed before the events are raised.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            source.Raise();
            collection.Add(2);

            Assert.Equal(2, Listener.Calls);
            // By the time the raise returns, the dead weak handler must be removed from the
            // source, not just skipped.
            Assert.Equal(0, source.SubscriberCount);
        }

        [Fact]
        public void UnobserveWeaklyRemovesTheSameHandler()
        {
            var source = new Source();
            var listener = new Listener();
            Listener.Calls = 0;
            source.ObserveWeakly(listener.OnPropertyChanged);
            // This is a new delegate instance with the same target and method, so removal must
            // match on those rather than on the delegate reference.
            source.UnobserveWeakly(new EventHandler<PropertyChangedEventArgs>(listener.OnPropertyChanged));
            source.Raise();
            Assert.Equal(0, Listener.Calls);
            Assert.Equal(0, source.SubscriberCount);
        }
    }
}
