/*
 * Registers and unregisters event handlers through WPF's WeakEventManager<TEventSource,
 * TEventArgs>, which finds the event on TEventSource by its name and holds the handler weakly, so
 * subscribing does not keep the listener alive. The direct methods do it in one call. AddWeakEvent
 * and RemoveWeakEvent instead return a small struct that captures the source and event name, and
 * its Handler method finishes the call. Each pair of type arguments has its own manager
 * instantiation, so a handler must be removed with the same TEventSource and TEventArgs it was
 * added with.
 */
using System.Windows;

namespace Sony.WirelessStudio.Toolkit.Extensions.ForWeakEvent
{
    /// <summary>
    /// WeakEventのハンドラ追加、削除用の拡張メソッド
    /// </summary>
    public static class ExtensionForWeakEvent
    {
        /// <summary>
        /// WeakEventのハンドラを追加する(EventHandler)
        /// </summary>
        /// <typeparam name="TEventSource">イベント元(このイベントをsourceが自身で扱う場合nullになる)</typeparam>
        /// <param name="source">イベント元</param>
        /// <param name="eventName">イベント名</param>
        /// <param name="handler">ハンドラ</param>
        public static void AddWeakEventHandler<TEventSource>(this TEventSource source, string eventName, System.EventHandler<System.EventArgs> handler)
        {
            // The args type is fixed to System.EventArgs here, so this uses the
            // WeakEventManager<TEventSource, System.EventArgs> instantiation, not the one the
            // two-type overload would pick.
            WeakEventManager<TEventSource, System.EventArgs>.AddHandler(source, eventName, handler);
        }


        /// <summary>
        /// 弱い参照でハンドラを持つ(EventHandler&lt;TEventArgs&gt;)
        /// </summary>
        /// <typeparam name="TEventSource">イベント元(このイベントをsourceが自身で扱う場合nullになる)</typeparam>
        /// <typeparam name="TEventArgs">イベント引数型</typeparam>
        /// <param name="source">イベント元</param>
        /// <param name="eventName">イベント名</param>
        /// <param name="handler">ハンドラ</param>
        public static void AddWeakEventHandler<TEventSource, TEventArgs>(this TEventSource source, string eventName, System.EventHandler<TEventArgs> handler)
            where TEventArgs : System.EventArgs
        {
            // TEventSource comes from the static type of source at the call site, so the named
            // event has to be findable on that type.
            WeakEventManager<TEventSource, TEventArgs>.AddHandler(source, eventName, handler);
        }

        /// <summary>
        /// WeakEventのハンドラを削除する(EventHandler&lt;EventArgs&gt;)
        /// </summary>
        /// <typeparam name="TEventSource">イベント元</typeparam>
        /// <param name="source">イベント元</param>
        /// <param name="eventName">イベント名</param>
        /// <param name="handler">ハンドラ</param>
        public static void RemoveWeakEventHandler<TEventSource>(this TEventSource source, string eventName, System.EventHandler<System.EventArgs> handler)
        {
            // Only finds handlers added through the System.EventArgs instantiation; ones added
            // with a derived args type need the two-type overload.
            WeakEventManager<TEventSource, System.EventArgs>.RemoveHandler(source, eventName, handler);
        }

        /// <summary>
        /// WeakEventのハンドラを削除する(EventHandler&lt;TEventArgs&gt;)
        /// </summary>
        /// <typeparam name="TEventSource">イベント元</typeparam>
        /// <typeparam name="TEventArgs">EventHandlerのTEventArgsから取得</typeparam>
        /// <param name="source">イベント元</param>
        /// <param name="eventName">イベント名</param>
        /// <param name="handler">ハンドラ</param>
        public static void RemoveWeakEventHandler<TEventSource, TEventArgs>(this TEventSource source, string eventName, System.EventHandler<TEventArgs> handler)
            where TEventArgs :  System.EventArgs
        {
            WeakEventManager<TEventSource, TEventArgs>.RemoveHandler(source,eventName, handler);
        }

        /// <summary>
        /// Registers nothing by itself; the handler is added only when Handler is called on the
        /// returned struct, as in source.AddWeakEvent("Name").Handler(h).
        /// </summary>
        public static WeakEventHandlerAdder<TEventSource> AddWeakEvent< TEventSource>(this TEventSource source, string eventName)
        {
            return new WeakEventHandlerAdder<TEventSource>(source, eventName);
        }

        public static WeakEventHandlerRemover<TEventSource> RemoveWeakEvent<TEventSource>(this TEventSource source, string eventName)
        {
            return new WeakEventHandlerRemover<TEventSource>(source, eventName);
        }
    }

    /// <summary>
    /// Keeps only the source and event name given to the constructor; both are read-only after
    /// construction.
    /// </summary>
    public struct WeakEventHandlerAdder<TEventSource>
    {

        public WeakEventHandlerAdder(TEventSource eventSource, string eventName)
        {
            this.EventSource = eventSource;
            this.EventName = eventName;
        }

        public TEventSource EventSource { get; }
        public string EventName { get; }

        /// <summary>
        /// Same effect as calling AddWeakEventHandler with the stored source and name.
        /// </summary>
        public void Handler(System.EventHandler<System.EventArgs> handler)
        {
            WeakEventManager<TEventSource, System.EventArgs>.AddHandler(this.EventSource, this.EventName, handler);
        }

        /// <summary>
        /// Uses the TEventArgs-specific manager, so RemoveWeakEvent(...).Handler&lt;TEventArgs&gt;
        /// is the matching removal.
        /// </summary>
        public void Handler<TEventArgs>(System.EventHandler<TEventArgs> handler) where TEventArgs : System.EventArgs
        {
            WeakEventManager<TEventSource, TEventArgs>.AddHandler(this.EventSource, this.EventName, handler);
        }

    }

    /// <summary>
    /// Mirror of WeakEventHandlerAdder; the handler passed to Handler must be the same delegate
    /// that was added, or nothing is removed.
    /// </summary>
    public struct WeakEventHandlerRemover<TEventSource>
    {

        public WeakEventHandlerRemover(TEventSource eventSource, string eventName)
        {
            this.EventSource = eventSource;
            this.EventName = eventName;
        }

        public TEventSource EventSource { get; }
        public string EventName { get; }

        public void Handler(System.EventHandler<System.EventArgs> handler)
        {
            WeakEventManager<TEventSource, System.EventArgs>.RemoveHandler(this.EventSource, this.EventName, handler);
        }

        public void Handler<TEventArgs>(System.EventHandler<TEventArgs> handler) where TEventArgs : System.EventArgs
        {
            WeakEventManager<TEventSource, TEventArgs>.RemoveHandler(this.EventSource, this.EventName, handler);
        }

    }

}
