/*
 * Keeps a receiver channel catalog in step with the device repository. The constructor subscribes
 * to four repository events, and each one triggers a full rebuild rather than an incremental edit.
 * A rebuild collects every channel of every DWR device in the order FindDevices returns them. It
 * then passes that list to the concrete catalog's Update, which renumbers the channels and decides
 * whether to notify. Cleanup removes the same four subscriptions and must be called to stop
 * updates and detach the handlers from the repository.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="ReceiverChannelCatalog">のオブジェクトを<see cref="DeviceRepository">のイベントでアップデートします。
    /// </summary>
    public class ReceiverChannelCatalogUpdater : ICleanup
    {
        /// <summary>
        /// <see cref="ReceiverChannelCatalogUpdater">の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="receiverChannelCatalog">アップデートする<see cref="ReceiverChannelCatalog"/>のオブジェクトです。</param>
        /// <param name="deviceRepository">アップデートに使用する<see cref="DeviceRepository"/>のオブジェクトです。</param>
        public ReceiverChannelCatalogUpdater(IReceiverChannelCatalog receiverChannelCatalog, IDeviceRepository deviceRepository)
        {
            // Both arguments are checked before any subscription is made, so a failed construction
            // leaves no handler attached to the repository.
            if (receiverChannelCatalog == null)
            {
                throw new ArgumentNullException("receiverChannelCatalog");
            }
            if (deviceRepository == null)
            {
                throw new ArgumentNullException("deviceRepository");
            }
            ReceiverChannelCatalog = receiverChannelCatalog;
            DeviceRepository = deviceRepository;
            // Each handler ignores its event arguments and recomputes the whole catalog from the
            // repository.
            DeviceRepository.RootDeviceAdded += DeviceRepository_RootDeviceAdded;
            DeviceRepository.DeviceRemoved += DeviceRepository_DeviceRemoved;
            DeviceRepository.DeviceReplaced += DeviceRepository_DeviceReplaced;
            DeviceRepository.RootDevicesReordered += DeviceRepository_RootDevicesReordered;
        }

        #region プロパティ

        /// <summary>
        /// アップデートする<see cref="ReceiverChannelCatalog"/>のオブジェクトを取得します。
        /// </summary>
        private IReceiverChannelCatalog ReceiverChannelCatalog { get; }
        /// <summary>
        /// アップデートに使用する<see cref="DeviceRepository"/>のオブジェクトを取得します。
        /// </summary>
        private IDeviceRepository DeviceRepository { get; }

        #endregion

        #region publicメソッド

        /// <summary>
        /// このインスタンスが使用していたリソースを解放します。
        /// </summary>
        public void Cleanup()
        {
            DeviceRepository.RootDevicesReordered -= DeviceRepository_RootDevicesReordered;
            DeviceRepository.DeviceReplaced -= DeviceRepository_DeviceReplaced;
            DeviceRepository.DeviceRemoved -= DeviceRepository_DeviceRemoved;
            DeviceRepository.RootDeviceAdded -= DeviceRepository_RootDeviceAdded;
        }

        #endregion

        #region privateメソッド

        /// <summary>
        /// <see cref="ReceiverChannelCatalog"/>のオブジェクトをアップデートします。
        /// </summary>
        private void Update()
        {
            // 新しいデバイスコレクション上の全てのチューナーチャンネルを検索する
            var newReceiverChannels = FindAllReceiverChannels(DeviceRepository);

            // これらは ReceiverChannelCatalog クラス独自のメソッド
            (ReceiverChannelCatalog as ReceiverChannelCatalog).Update(newReceiverChannels);
        }

        /// <summary>
        /// デバイスが増えた時にアップデートします(イベントのハンドラ)
        /// </summary>
        private void DeviceRepository_RootDeviceAdded(object sender, DeviceRelatedEventArgs e)
        {
            // New channels land in the rebuilt list at their device's position, so channels after
            // them get new numbers.
            Update();
        }
        /// <summary>
        /// デバイスが減らされた時にアップデートします(イベントのハンドラ)
        /// </summary>
        private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
        {
            Update();
        }
        /// <summary>
        /// デバイスが置き換えられた時にアップデートします(イベントのハンドラ)
        /// </summary>
        private void DeviceRepository_DeviceReplaced(object sender, DeviceReplacedEventArgs e)
        {
            Update();
        }
        /// <summary>
        /// デバイスの順番が変えられた時にアップデートします(イベントのハンドラ)
        /// </summary>
        private void DeviceRepository_RootDevicesReordered(object sender, EventArgs e)
        {
            // Reordering adds or removes nothing, but the rebuilt list has a new order.
            // SequenceEqual counts that as a change, and it shifts each channel's Number.
            Update();
        }

        /// <summary>
        /// 存在するすべてのチューナーチャンネルの一覧を返します。
        /// </summary>
        /// <param name="deviceRepository">検索する<see cref="DeviceRepository"/>のオブジェクトです。</param>
        private static IEnumerable<IReceiverChannel> FindAllReceiverChannels(IDeviceRepository deviceRepository)
        {
            // The result is ordered by device, then by channel index 0 to NumberOfChannels-1. A
            // receiver reporting 0 channels contributes nothing. An empty repository yields an
            // empty list, which clears the catalog.
            var r = new List<IReceiverChannel>();
            // device repository 上のレシーバーを探す
            // それらレシーバーが持つ全てのチューナーチャンネルを receiver 毎に得る
            // 得たチューナーチャンネルを全て r に追加する
            foreach (var found in deviceRepository.FindDevices(device => device.Type == DeviceType.DWR))
            {
                // The filter admits only DeviceType.DWR, and the cast assumes every such
                // device implements IReceiver; any other type would make receiver null and throw
                // on the next line.
                var receiver = found as IReceiver;
                var chHW = receiver.NumberOfChannels;
                for (int i = 0; i < chHW; ++i)
                {
                    r.Add(receiver.ChannelAt(i));
                }
            }
            return r;
        }

        #endregion
    }
}
