using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// イベント元とハンドラの間に入り、ハンドラの対象 (リスナー) を弱参照で保持する中継。
    /// リスナーが回収された後にイベントが来ると、中継はイベント元から自分を外す。
    /// 対象のない (static) ハンドラは強参照で保持する。
    /// </summary>
    internal sealed class WeakEventRelay<TEventArgs> where TEventArgs : EventArgs
    {
        /// <summary>
        /// イベント元ごとの中継。イベント元が回収されると一緒に消える。
        /// </summary>
        private static readonly ConditionalWeakTable<object, List<WeakEventRelay<TEventArgs>>> RelaysBySource =
            new ConditionalWeakTable<object, List<WeakEventRelay<TEventArgs>>>();

        private readonly object source;
        private readonly WeakReference target;
        private readonly MethodInfo method;
        private readonly EventHandler<TEventArgs> staticHandler;
        private readonly Action<WeakEventRelay<TEventArgs>> detach;

        private WeakEventRelay(object source, EventHandler<TEventArgs> handler, Action<WeakEventRelay<TEventArgs>> detach)
        {
            this.source = source;
            this.method = handler.Method;
            this.detach = detach;
            // A static handler has no listener to hold weakly, so it is kept strongly.
            if (handler.Target == null)
            {
                this.staticHandler = handler;
            }
            else
            {
                this.target = new WeakReference(handler.Target);
            }
        }

        /// <summary>
        /// handler を弱参照で source に登録する。attach は中継の OnEvent をイベントに追加し、detach は外す。
        /// </summary>
        public static void Add(object source, EventHandler<TEventArgs> handler,
            Action<WeakEventRelay<TEventArgs>> attach, Action<WeakEventRelay<TEventArgs>> detach)
        {
            if (source == null || handler == null)
            {
                return;
            }
            var relay = new WeakEventRelay<TEventArgs>(source, handler, detach);
            // The lock guards the lists inside the table; attach and detach run outside it, so the
            // source's event accessors are never called while it is held.
            lock (RelaysBySource)
            {
                RelaysBySource.GetOrCreateValue(source).Add(relay);
            }
            attach(relay);
        }

        /// <summary>
        /// Add で登録した同じ対象とメソッドのハンドラを 1 つ外す。
        /// </summary>
        public static void Remove(object source, EventHandler<TEventArgs> handler)
        {
            if (source == null || handler == null)
            {
                return;
            }
            WeakEventRelay<TEventArgs> relay;
            lock (RelaysBySource)
            {
                if (!RelaysBySource.TryGetValue(source, out var relays))
                {
                    return;
                }
                // Only the first relay matching both method and target is removed, so a handler
                // added twice needs two calls.
                relay = relays.Find(x => x.Matches(handler));
                if (relay == null)
                {
                    return;
                }
                relays.Remove(relay);
            }
            relay.detach(relay);
        }

        /// <summary>
        /// イベント元のイベントに登録されるハンドラ。
        /// </summary>
        public void OnEvent(object sender, TEventArgs e)
        {
            EventHandler<TEventArgs> handler = this.staticHandler;
            if (handler == null)
            {
                // The local keeps the listener alive for the rest of this call.
                var listener = this.target.Target;
                if (listener == null)
                {
                    // Dead relays are dropped only when the next event arrives; a source that
                    // stops raising keeps them until it is collected.
                    Detach();
                    return;
                }
                // The delegate is rebuilt on each event because keeping the original would hold
                // the listener strongly.
                handler = (EventHandler<TEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<TEventArgs>), listener, this.method);
            }
            handler(sender, e);
        }

        private bool Matches(EventHandler<TEventArgs> handler)
        {
            return this.method == handler.Method &&
                (this.staticHandler != null ? handler.Target == null : ReferenceEquals(this.target.Target, handler.Target));
        }

        private void Detach()
        {
            lock (RelaysBySource)
            {
                if (RelaysBySource.TryGetValue(this.source, out var relays))
                {
                    relays.Remove(this);
                }
            }
            this.detach(this);
        }
    }
}
