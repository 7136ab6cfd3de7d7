/*
 * Simulates live receiver status by writing fixed and random values into the status objects of
 * every tracked receiver about every 50 ms. Repository events feed a receiver list guarded by
 * lock(this): additions append receivers and start the background loop when none is running, and
 * removals take receivers out. The background task only keeps the pace and checks the list. Every
 * status write runs in a dispatcher callback, so all property changes happen on the dispatcher's
 * thread. The loop ends by itself once the list is empty, and a later addition starts a new one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels;

namespace Sony.WirelessStudio.Main
{
    /// <summary>
    /// ランダムにデバイスの状態を更新するクラスです。
    /// </summary>
    internal class RandomDeviceStatusUpdater : ICleanup
    {
        /// <summary>
        /// RandomDeviceStatusUpdater の新しいインスタンスを生成して
        /// 指定されたデバイスリポジトリとディスパッチャをセットします。
        /// </summary>
        /// <param name="deviceRepository">デバイスリポジトリです。</param>
        /// <param name="dispatcher">ディスパッチャです。</param>
        public RandomDeviceStatusUpdater(IDeviceRepository deviceRepository, Dispatcher dispatcher)
        {
            if (deviceRepository == null)
                throw new ArgumentNullException(nameof(deviceRepository));

            if (dispatcher == null)
                throw new ArgumentNullException(nameof(dispatcher));

            this.DeviceRepository = deviceRepository;
            this.Dispatcher = dispatcher;
            // Every access to this list below takes lock(this), because the background task reads
            // it while the event handlers change it.
            this.Receivers = new List<IReceiver>();

            // イベントハンドラの登録 
            this.DeviceRepository.RootDeviceAdded += this.DeviceRepository_RootDeviceAdded;
            // From here on, every root device the repository adds is inspected. Cleanup removes
            // both subscriptions.
            this.DeviceRepository.DeviceRemoved += this.DeviceRepository_DeviceRemoved;
        }

        /// <summary>
        /// デバイスリポジトリを取得します。
        /// </summary>
        private IDeviceRepository DeviceRepository { get; }

        /// <summary>
        /// ディスパッチャを取得します。
        /// </summary>
        private Dispatcher Dispatcher { get; }

        /// <summary>
        /// レシーバの一覧を取得します。
        /// </summary>
        private List<IReceiver> Receivers { get; }

        /// <summary>
        /// 更新処理が実行中かどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        /// 参照カウントを取得または設定します。
        /// </summary>
        private int ReferenceCount { get; set; }

        #region IDisposableパターンの実装

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Cleanup()
        {
            // リソースのイベントハンドラの削除
            this.DeviceRepository.DeviceRemoved -= this.DeviceRepository_DeviceRemoved;
            // Only the subscriptions are removed here. The receiver list and any loop already
            // running are left as they are.
            this.DeviceRepository.RootDeviceAdded -= this.DeviceRepository_RootDeviceAdded;
        }

        #endregion

        /// <summary>
        /// ランダムにデバイスの状態を更新する処理を実行します。
        /// </summary>
        private void Run()
        {
            // IsRunning is set before the task is queued. A later addition handled in the same
            // locked handler then sees it and does not start a second loop.
            this.IsRunning = true;

            Task.Factory.StartNew(() =>
            {
                // A single Random is created per loop and used only inside the dispatcher
                // callbacks, so it is only touched on the dispatcher's thread.
                Random random = new Random();

                // The loop can only leave through the break below, which happens when the list is
                // empty.
                while (true)
                {
                    // ほどよく待つ
                    Thread.Sleep(50);

                    // リソースが解放されていたら処理を終了する
                    lock(this)
                    {
                        // An empty list is the only stop condition. Once every receiver has been
                        // removed, the loop breaks and IsRunning goes back to false.
                        if (this.Receivers.Count <= 0)
                            break;
                    }

                    // InvokeAsync queues the update and returns at once, so the loop keeps its 50
                    // ms pace however long the dispatcher takes to run each callback.
                    this.Dispatcher.InvokeAsync(() =>
                    {
                        // 最新のレシーバ一覧を取得
                        IReceiver[] receivers = null;
                        // The count is checked again because receivers may have been removed
                        // between queuing and running this callback. Copying to an array lets the
                        // updates below run without holding the lock.
                        lock(this)
                        {
                            if (this.Receivers.Count <= 0)
                                return;   
                            receivers = new IReceiver[this.Receivers.Count];
                            this.Receivers.CopyTo(receivers);
                        }
                                                
                        foreach(var receiver in receivers)
                        {
                            // プロパティが通知されるタイミングを調整するために
                            // 参照を保持し、一度の代入のみ行う
                            IReceiverStatus status = receiver.Status;
                            IReceiverCommonStatus commonStatus = status.CommonStatus;                            

                            // These two values are the same on every tick. Only the negated flags
                            // and the random draws below change between ticks.
                            commonStatus.WordSync = Sony.WirelessStudio.WordSync.Internal;
                            commonStatus.WordSyncStatus = Sony.WirelessStudio.WordSyncStatus.Lock;

                            // Channels 0 and 1 are read for every receiver, so each tracked
                            // receiver is expected to expose at least two channel statuses.
                            IReceiverChannelRxStatus rx1 = status.ChannelStatusAt(0).RxStatus;
                            IReceiverChannelRxStatus rx2 = status.ChannelStatusAt(1).RxStatus;

                            rx1.RFAlert = Sony.WirelessStudio.RFAlert.Low;
                            rx2.RFAlert = Sony.WirelessStudio.RFAlert.Over;

                            // Negation flips each flag on every tick, so these alerts alternate
                            // between true and false about every 50 ms.
                            rx1.QLLow = !rx1.QLLow;
                            rx2.QLLow = !rx2.QLLow;
                            rx1.AFPeakAlert = !rx1.AFPeakAlert;
                            rx2.AFPeakAlert = !rx2.AFPeakAlert;

                            // Random.Next excludes its upper bound, so the cast value is 1 to 4.
                            // rx2 always gets ABranch.
                            rx1.DiversitySel = (Sony.WirelessStudio.DiversitySel)random.Next(1, 5);
                            rx2.DiversitySel = Sony.WirelessStudio.DiversitySel.ABranch;

                            // Each RSSI draw is 0 to 99, which always fits in a byte. Only rx1
                            // gets C and D readings.
                            rx1.RssiA = (byte)random.Next(0, 100);
                            rx1.RssiB = (byte)random.Next(0, 100);
                            rx1.RssiC = (byte)random.Next(0, 100);
                            rx1.RssiD = (byte)random.Next(0, 100);
                            rx2.RssiA = (byte)random.Next(0, 100);
                            rx2.RssiB = (byte)random.Next(0, 100);

                            // QL is drawn from 3538 to 5039 inclusive, and every value in that
                            // range fits in a ushort.
                            rx1.QL = (ushort)random.Next(3538, 5040);
                            rx2.QL = (ushort)random.Next(3538, 5040);
                            // AFLevel is drawn from 0 to 60.
                            rx1.AFLevel = (byte)random.Next(0, 61);
                            rx2.AFLevel = (byte)random.Next(0, 61);

                            IReceiverChannelRmStatus rm1 = status.ChannelStatusAt(0).RmStatus;
                            IReceiverChannelRmStatus rm2 = status.ChannelStatusAt(1).RmStatus;

                            rm1.LinkQuality = Sony.WirelessStudio.LinkQuality.Level0;
                            rm2.LinkQuality = Sony.WirelessStudio.LinkQuality.Level3;

                            IReceiverChannelMetadata meta1 = status.ChannelStatusAt(0).Metadata;
                            IReceiverChannelMetadata meta2 = status.ChannelStatusAt(1).Metadata;

                            meta1.TransmitterName = "DWT-1";
                            meta2.TransmitterName = "DWT-2";
                            // Battery values are 0 to 99. Names, power modes and sync flags are
                            // constant for each channel.
                            meta1.BatteryStatus = (byte)random.Next(0, 100);
                            meta2.BatteryStatus = (byte)random.Next(0, 100);
                            meta1.RFPowerMode = Sony.WirelessStudio.RFPower.Low;
                            meta2.RFPowerMode = Sony.WirelessStudio.RFPower.High;
                            meta1.MetaSync = true;
                            meta2.MetaSync = false;
                        }
                    });
                }

                // This line is reached only after the break. Clearing the flag lets the next added
                // receiver call Run again.
                this.IsRunning = false;
            });
        }

        /// <summary>
        /// デバイスリポジトリがルートデバイスを追加した際に発生するイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントの送信元となったオブジェクトです。</param>
        /// <param name="e">クラスには以下の情報が格納されています。
        /// ・追加されたデバイス
        /// ・親デバイス
        /// ・コレクション内でのデバイスのインデックス
        /// ・デバイスリポジトリオブジェクト
        /// ・監視対象かどうか
        /// </param>
        private void DeviceRepository_RootDeviceAdded(object sender, DeviceRelatedEventArgs e)
        {
            lock(this)
            {
                IDevice device = e.Device;
                // A receiver device is tracked directly, and Run is started only when no loop is
                // active.
                if(device is IReceiver)
                {
                    this.Receivers.Add(device as IReceiver);

                    if (!this.IsRunning)
                        this.Run();
                }
                else if(device is IPortableBaseUnit)
                {
                    // PBUの場合
                    var pbu = device as IPortableBaseUnit;
                    // Each channel of a portable base unit may hold a receiver. Null entries are
                    // skipped and the others are tracked one by one, with the same start check as
                    // above.
                    for(int n = 0; n < pbu.NumberOfChannels; ++n)
                    {
                        IReceiver receiver = pbu.ReceiverAt(n);
                        if(receiver != null)
                        {
                            // List allows duplicates, so a receiver that is reported twice is
                            // added twice and updated twice per tick.
                            this.Receivers.Add(receiver);

                            if (!this.IsRunning)
                                this.Run();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// デバイスリポジトリが逐次デバイスを削除した際に発生するイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントの送信元となったオブジェクトです。</param>
        /// <param name="e">クラスには以下の情報が格納されています。
        /// ・追加されたデバイス
        /// ・親デバイス
        /// ・コレクション内でのデバイスのインデックス
        /// ・デバイスリポジトリオブジェクト
        /// ・監視対象かどうか
        /// </param>
        private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
        {
            lock(this)
            {
                // A device that is not an IReceiver becomes null, which IndexOf does not find
                // because only non-null receivers are ever added. Only the first match is removed.
                int index = this.Receivers.IndexOf(e.Device as IReceiver);
                if (index == -1)
                    return;

                // 削除
                this.Receivers.RemoveAt(index);
            }
        }
    }
}
