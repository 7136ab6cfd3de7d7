/*
 * Batches draw requests for meter controls onto a dispatcher. Add queues a sender with an optional
 * parameter and starts a 10 ms DispatcherTimer, and each tick calls OnDraw for up to 60 queued
 * requests in arrival order. The timer stops itself once the queue drains, so it runs only while
 * work is pending. One shared instance is used, and the queue lock is held both while adding and
 * while a tick drains.
 */
using System.Collections.Concurrent;
using System.Windows.Threading;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// 描画要求を出したコントロールを保持するインターフェース
    /// </summary>
    public interface IMeterRunnerContext
    {
        /// <summary>
        /// 描画処理を行う
        /// </summary>
        void OnDraw(object param);
    }

    /// <summary>
    /// DispatcherTimerを使って、UI上でメーターを描画するクラス
    /// 本クラスを利用して、Elmでメーターの描画を非同期に処理する
    /// </summary>
    public sealed class MeterRunner
    {
        
        /// <summary>
        /// MeterRunnerに渡す引数を格納する構造体
        /// </summary>
        private struct MeterRunnerContainer
        {
            /// <summary>
            /// The control whose OnDraw is called; Param is handed back to it unchanged.
            /// </summary>
            public IMeterRunnerContext Sender;
            public object Param;
        }

        /// <summary>
        /// シングルトンインスタンスを保持するプロパティ
        /// </summary>
        public static MeterRunner Instance { get; } = new MeterRunner();

        /// <summary>
        /// 描画要求を出したコントロールを保持するキュー
        /// </summary>
        private readonly ConcurrentQueue<MeterRunnerContainer> queue;

        /// <summary>
        /// DispatcherTimer
        /// </summary>
        private readonly DispatcherTimer dt;

        /// <summary>
        /// A cap of 60 draws per tick, so 150 queued requests are handled as 60, 60 and 30 over
        /// three ticks.
        /// </summary>
        private readonly int meterForeachThresold = 60;

        private readonly double intervalTimer = 10;

        /// <summary>
        /// 非同期にメーターを描画するクラス
        /// </summary>
        private MeterRunner()
        {
            this.queue = new ConcurrentQueue<MeterRunnerContainer>();
            // Without an explicit dispatcher the timer binds to the current dispatcher of the
            // thread that creates the instance, so Tick and every OnDraw run on that thread.
            this.dt = new DispatcherTimer(
                DispatcherPriority.Normal)
            {
                Interval = System.TimeSpan.FromMilliseconds(intervalTimer)
            };

            this.dt.Tick += (s, e) =>
            {
                lock (this.queue)
                {
                    int count = 0;
                    do
                    {
                        MeterRunnerContainer m;
                        if (!this.queue.TryDequeue(out m))
                        {
                            break;
                        }

                        // OnDraw runs inside the lock, so an Add from another thread waits until
                        // the batch ends. An Add made from OnDraw itself re-enters the lock on the
                        // same thread and may be drawn in this same tick.
                        m.Sender.OnDraw(m.Param);
                    } while (++count < meterForeachThresold);

                    // Checked while still holding the lock, so no request can be queued between
                    // the empty check and Stop.
                    if (this.queue.IsEmpty)
                    {
                        this.dt.Stop();
                    }
                }
            };

        }

        /// <summary>
        /// 描画を依頼する
        /// </summary>
        /// <param name="sender">描画を依頼したコントロール</param>
        /// <param name="param">描画時のパラメータ</param>
        public void Add(IMeterRunnerContext sender, object param = null)
        {
            lock (this.queue)
            {
                this.queue.Enqueue(new MeterRunnerContainer() { Sender = sender , Param = param});
            }

            // 非同期描画依頼が発生したらタイマーの起動
            if (!this.dt.IsEnabled)
            {
                // Started only when idle, because a running timer already drains new entries on
                // its next tick.
                this.dt.Start();
            }
        }
    }
}
