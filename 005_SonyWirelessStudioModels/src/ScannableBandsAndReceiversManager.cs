/*
 * Maintains the list of scan target bands, each paired with the receivers able to scan it, built
 * from the band table for the configured location and the receivers in the device repository. The
 * constructor loads the bands and existing receivers, subscribes to repository, scan-parameter,
 * configuration and per-receiver notifications, then runs the first rebuild. Each later add,
 * remove, replace, Alive change, destination change or online-mode switch runs the rebuild again.
 * The rebuild and the snapshot getter share the set list under lock (this), and the changed event
 * fires only when the rebuilt list differs from the previous one. A separate flag,
 * ExistsScanStartableReceiver, tracks whether the scan parameters currently select any live
 * receiver.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// スキャン可能なバンドと受信機のリストを管理します。
    /// </summary>
    internal class ScannableBandsAndReceiversManager : ObservableObject, IScannableBandsAndReceiversManager, ICleanup
    {
        /// <summary>
        /// Scan可能な受信機が存在するか
        /// </summary>
        private bool existsScanStartableReceiver = false;

        /// <summary>
        /// ScannableBandsAndReceiversManager クラスの新しいインスタンスを構築します。
        /// </summary>
        /// <param name="deviceRepository">MGにデータを提供するデバイスリポジトリ</param>
        /// <param name="targetBandDB">利用可能な帯域リスト</param>
        /// <param name="configuration">モデル設定情報へのアクセサ</param>
        /// <param name="spectrumScanParameterForAnalyzer">スペクトラムスキャンパラメータ</param>
        public ScannableBandsAndReceiversManager(IDeviceRepository deviceRepository, ITargetBandDatabase targetBandDB, IConfiguration configuration, ISpectrumScanParameterForAnalyzer spectrumScanParameterForAnalyzer)
        {
            // Each dependency is checked before any field is set or any handler attached, so a
            // failed construction leaves no subscriptions behind.
            if (deviceRepository == null)
            {
                throw new ArgumentNullException("projectRepository");
            }

            if (targetBandDB == null)
            {
                throw new ArgumentNullException("targetBandDB");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            if (spectrumScanParameterForAnalyzer == null)
            {
                throw new ArgumentNullException("spectrumScanParameterForAnalyzer");
            }

            this.DeviceRepository = deviceRepository;
            this.Configuration = configuration;
            this.SpectrumScanParameterForAnalyzer = spectrumScanParameterForAnalyzer;

            // Both lists are created before the subscriptions and the first rebuild below, since
            // the handlers and the rebuild read them.
            this.ScanTargetBandAndReceiversSetList = new List<IScanTargetBandAndScannableReceiversSet>();
            this.AllReceivers = new List<IReceiver>();

            // Bands are fetched once, for the location configured at construction, and ordered by
            // BandIndex then SimukeCode. The rebuild relies on this order: the first item seen for
            // each BandIndex, the one with the lowest SimukeCode, becomes that band's
            // representative.
            this.AllTargetBands = targetBandDB.Lookup(configuration.Location).OrderBy(item => item.BandIndex).ThenBy(item => item.SimukeCode).ToList();

            // Repository and scan-parameter events are attached with ordinary += subscriptions,
            // while the property changes below use the weak observer helpers.
            DeviceRepository.RootDeviceAdded += DeviceRepository_RootDeviceAdded;
            DeviceRepository.DeviceRemoved += DeviceRepository_DeviceRemoved;
            DeviceRepository.DeviceReplaced += DeviceRepository_DeviceReplaced;
            SpectrumScanParameterForAnalyzer.ReceiversAliveStatusChanged += SpectrumScanParameterForAnalyzer_ReceiversAliveStatusChanged;
            SpectrumScanParameterForAnalyzer.ReceiverToScanChanged += SpectrumScanParameterForAnalyzer_ReceiverToScanChanged;

            this.SpectrumScanParameterForAnalyzer.ObserveWeakly(SpectrumScanParameterForAnalyzer_PropertyChanged);
            this.Configuration.ObserveWeakly(Configuration_PropertyChanged);

            // Receivers already in the repository are picked up by DeviceType.DWR, and the foreach
            // casts each match to IReceiver. Each is watched both for its own property changes and
            // for changes to its Destination property, since either can alter which bands it can
            // scan.
            foreach (IReceiver receiver in deviceRepository.FindDevices(d => d.Type == DeviceType.DWR))
            {
                this.AllReceivers.Add(receiver);
                receiver.ObserveWeakly(Receiver_PropertyChanged);
                (receiver.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>).ObserveWeakly(ReceiverDestination_PropertyChanged);
            }

            // Builds the initial list; no handler can be attached to the changed event yet, so it
            // goes unheard here.
            ReconstructScannableBandsAndReceivers();
        }

        /// <summary>
        /// 監視しているプロパティ変更イベントを解除します。
        /// </summary>
        public void Cleanup()
        {
            // Detaches the scan-parameter observer and, for every receiver still in AllReceivers,
            // both of its observers; a receiver removed earlier was already detached by the remove
            // handler.
            this.SpectrumScanParameterForAnalyzer.UnobserveWeakly(SpectrumScanParameterForAnalyzer_PropertyChanged);

            foreach (IReceiver receiver in this.AllReceivers)
            {
                receiver.UnobserveWeakly(Receiver_PropertyChanged);
                (receiver.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>).UnobserveWeakly(ReceiverDestination_PropertyChanged);
            }
        }

        /// <summary>
        /// ScannableBandAndReceiversが変更されたときに通知されるイベントです。
        /// </summary>
        public event EventHandler ScannableBandsAndReceiversChanged;

        /// <summary>
        /// 対象デバイスリストを取得します。
        /// </summary>
        private IDeviceRepository DeviceRepository { get; }

        /// <summary>
        /// 設定項目にアクセスするためのプロパティ
        /// </summary>
        private IConfiguration Configuration { get; }

        /// <summary>
        /// Gets スペクトラムスキャンパラメータ
        /// </summary>
        private ISpectrumScanParameterForAnalyzer SpectrumScanParameterForAnalyzer { get; }

        /// <summary>
        /// スキャン対象のすべての Band の一覧を取得します
        /// </summary>
        private List<ITargetBandItem> AllTargetBands { get; }

        /// <summary>
        /// すべての受信機のリストを取得します
        /// </summary>
        private List<IReceiver> AllReceivers { get; set; }

        /// <summary>
        /// スキャン可能な帯域とレシーバーのセットを取得します
        /// </summary>
        private List<IScanTargetBandAndScannableReceiversSet> ScanTargetBandAndReceiversSetList { get; }

        /// <summary>
        /// Scan可能な受信機が存在するか
        /// </summary>
        public bool ExistsScanStartableReceiver {
            get
            {
                return this.existsScanStartableReceiver;
            }
            set
            {
                // PropertyChanged is raised only on an actual change, so repeated checks that
                // reach the same answer stay silent.
                if (this.existsScanStartableReceiver != value)
                {
                    this.existsScanStartableReceiver = value;
                    RaisePropertyChanged(nameof(this.ExistsScanStartableReceiver));
                }
            }
        }

        /// <summary>
        /// スキャン可能なバンドと受信機のセットの一覧を取得します。
        /// このリストは内部で使われているリストのコピーなので、
        /// 勝手に変更しても問題ありません。
        /// </summary>
        /// <returns>スキャン可能なバンドと受信機のリストを返します。</returns>
        public List<IScanTargetBandAndScannableReceiversSet> GetScannableBandsAndReceivers()
        {
            List<IScanTargetBandAndScannableReceiversSet> value = null;
            // The copy is taken under the same lock the rebuild holds, so a caller never sees a
            // half-built list; only the list is new, and the set objects inside are shared with
            // the manager.
            lock (this)
            {
                value = new List<IScanTargetBandAndScannableReceiversSet>(this.ScanTargetBandAndReceiversSetList);
            }
            return value;
        }

        /// <summary>
        /// スキャン可能なバンドと受信機のリストを再構築します。
        /// </summary>
        private void ReconstructScannableBandsAndReceivers()
        {
            List<IScanTargetBandAndScannableReceiversSet> oldScannableBandAndReceiversSetList = null;
            // 以前と同じならイベントを出さなくて良い
            bool compareResult = false;

            lock (this)
            {
                // The old list is copied, the list rebuilt and the two compared under one lock, so
                // concurrent rebuilds do not interleave and readers never see a partial list.
                oldScannableBandAndReceiversSetList = new List<IScanTargetBandAndScannableReceiversSet>(this.ScanTargetBandAndReceiversSetList.ToList());
                // The list is cleared in place rather than replaced, because the property has no
                // setter and the getter copies from this same instance.
                this.ScanTargetBandAndReceiversSetList.Clear();

                // With no receivers at all, one set per distinct BandIndex is listed with only its
                // band item assigned; writing items as (BandIndex, SimukeCode), bands (3,1),
                // (3,4), (5,2) yield sets for items (3,1) and (5,2).
                if (AllReceivers.Count == 0)
                {
                    List<byte> bandIndicesExceptDuplication = new List<byte>();

                    foreach (var targetBandItem in this.AllTargetBands)
                    {
                        if (!bandIndicesExceptDuplication.Contains(targetBandItem.BandIndex))
                        {
                            var scanTargetBandAndReceiversSet = new ScanTargetBandAndScannableReceiversSet();
                            scanTargetBandAndReceiversSet.TargetBandItem = targetBandItem;
                            bandIndicesExceptDuplication.Add(targetBandItem.BandIndex);

                            // Monitor locks are reentrant, so this inner lock on the same object
                            // is taken at once by the thread already holding the outer one.
                            lock (this)
                            {
                                this.ScanTargetBandAndReceiversSetList.Add(scanTargetBandAndReceiversSet);
                            }
                        }
                    }
                }
                else
                {
                    // Groups bands by BandIndex: each entry holds the first item for an index plus
                    // the destination codes of every item sharing it. With items (3,1), (3,4),
                    // (5,2), the result is item (3,1) with codes [1,4] and item (5,2) with [2].
                    List<Tuple<ITargetBandItem, List<DestinationCode>>> sameBandIndexTargetAndDestinationsPairs = new List<Tuple<ITargetBandItem, List<DestinationCode>>>();
                    List<byte> bandIndicesExceptDuplication = new List<byte>();

                    foreach (var targetBandItem in this.AllTargetBands)
                    {
                        if (!bandIndicesExceptDuplication.Contains(targetBandItem.BandIndex))
                        {
                            List<DestinationCode> destinations = new List<DestinationCode>();
                            destinations.Add((DestinationCode)targetBandItem.SimukeCode);
                            Tuple<ITargetBandItem, List<DestinationCode>> pair = new Tuple<ITargetBandItem, List<DestinationCode>>(targetBandItem, destinations);
                            sameBandIndexTargetAndDestinationsPairs.Add(pair);
                            bandIndicesExceptDuplication.Add(targetBandItem.BandIndex);
                        }
                        else
                        {
                            // A later item with an already seen index contributes only its
                            // SimukeCode, cast to DestinationCode, to the entry with the same
                            // index.
                            foreach (var targetAndDestinationsPair in sameBandIndexTargetAndDestinationsPairs)
                            {
                                if (targetAndDestinationsPair.Item1.BandIndex == targetBandItem.BandIndex)
                                {
                                    targetAndDestinationsPair.Item2.Add((DestinationCode)targetBandItem.SimukeCode);
                                }
                            }
                        }
                    }

                    foreach (var pair in sameBandIndexTargetAndDestinationsPairs)
                    {
                        // A receiver matches a band when its Destination code is among that band's
                        // codes; continuing the example, a receiver with code 4 is listed under
                        // band index 3. Receivers without a Destination property of this type are
                        // skipped.
                        List<IReceiver> scannableReceivers = new List<IReceiver>();
                        foreach (IReceiver receiver in this.AllReceivers)
                        {
                            IDeviceProperty<DestinationInfo> destinationProperty = receiver.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>;

                            if (destinationProperty != null)
                            {
                                if (pair.Item2.Contains(destinationProperty.Value.Code))
                                {
                                    scannableReceivers.Add(receiver);
                                }
                            }
                        }

                        // Bands matched by no receiver are left out of the list. The check comes
                        // before the Alive filter, so in online mode a band whose matching
                        // receivers are all offline still gets a set, with an empty receiver list.
                        if (scannableReceivers.Count != 0)
                        {
                            // Offline receivers are dropped only in online mode; otherwise every
                            // matching receiver is kept regardless of Alive. They are collected
                            // first and removed afterwards because a List cannot be changed while
                            // foreach walks it.
                            if (this.Configuration.OnlineMode)
                            {
                                List<IReceiver> notAliveList = new List<IReceiver>();
                                foreach (var scannable in scannableReceivers)
                                {
                                    if (!scannable.Alive)
                                    {
                                        notAliveList.Add(scannable);
                                    }
                                }

                                foreach (var notAlive in notAliveList)
                                {
                                    scannableReceivers.Remove(notAlive);
                                }
                            }

                            // Gives each set's receivers a fixed order by the value
                            // IPAddressUtility.ConvertToUINT returns for each address, which the
                            // position-by-position comparison below relies on. Receivers with
                            // equal values compare as 0 and may end up in either order, since
                            // List.Sort is not stable.
                            scannableReceivers.Sort((x, y) =>
                            {
                                if (IPAddressUtility.ConvertToUINT(x.IPAddress) < IPAddressUtility.ConvertToUINT(y.IPAddress))
                                {
                                    return -1;
                                }
                                else if (IPAddressUtility.ConvertToUINT(x.IPAddress) == IPAddressUtility.ConvertToUINT(y.IPAddress))
                                {
                                    return 0;
                                }
                                else
                                {
                                    return 1;
                                }
                            });

                            var scanTargetBandAndReceiversSet = new ScanTargetBandAndScannableReceiversSet();
                            scanTargetBandAndReceiversSet.TargetBandItem = pair.Item1;
                            scanTargetBandAndReceiversSet.ScannableReceivers = scannableReceivers;

                            lock (this)
                            {
                                this.ScanTargetBandAndReceiversSetList.Add(scanTargetBandAndReceiversSet);
                            }
                        }
                    }
                }

                // Any change in the number of sets counts as a change, e.g. 3 sets before and 2
                // now.
                if (this.ScanTargetBandAndReceiversSetList.Count != oldScannableBandAndReceiversSetList.Count)
                {
                    compareResult = true;
                }
                else
                {
                    // With equal counts, sets are compared position by position: the band item and
                    // then each receiver are compared by reference, so the same receivers in a
                    // different order also count as a change.
                    for (int i = 0; i < this.ScanTargetBandAndReceiversSetList.Count; i++)
                    {
                        IScanTargetBandAndScannableReceiversSet oldSet = oldScannableBandAndReceiversSetList[i];
                        IScanTargetBandAndScannableReceiversSet newSet = this.ScanTargetBandAndReceiversSetList[i];

                        if (oldSet.TargetBandItem != newSet.TargetBandItem)
                        {
                            compareResult = true;
                            break;
                        }

                        if (oldSet.ScannableReceivers.Count != newSet.ScannableReceivers.Count)
                        {
                            compareResult = true;
                            break;
                        }

                        for (int j = 0; j < oldSet.ScannableReceivers.Count; j++)
                        {
                            if (oldSet.ScannableReceivers[j] != newSet.ScannableReceivers[j])
                            {
                                compareResult = true;
                                break;
                            }
                        }
                    }
                }
            }

            // The event is raised after the lock is released, so subscribers run without holding
            // it and may call GetScannableBandsAndReceivers to read the new list.
            if (compareResult)
            {
                ScannableBandsAndReceiversChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Scanが実施可能な受信機が選択されているか確認します。
        /// </summary>
        private void CheckExistsScanStartableReceiver()
        {
            // Only the receiver side (Item1) of each selected pair is examined; a pair with a null
            // receiver never makes the flag true.
            var scanPairs = this.SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs;
            if (scanPairs.Count == 0)
            {
                this.ExistsScanStartableReceiver = false;
                return;
            }

            // The first non-null, alive receiver sets the flag and ends the check. For example,
            // pairs holding a null receiver, an offline one and an alive one yield true at the
            // third pair, while an empty list or all-offline receivers yield false.
            foreach (var scanPair in scanPairs)
            {
                var receiver = scanPair.Item1;
                if (receiver != null && receiver.Alive)
                {
                    this.ExistsScanStartableReceiver = true;
                    return;
                }
            }

            this.ExistsScanStartableReceiver = false;
        }

        /// <summary>
        /// DeviceRepositoryにデバイスが追加された時に呼び出されます。
        /// Receiverが追加された場合は、
        /// スキャン可能なバンドと受信機のリストを更新します。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクトを返します。</param>
        /// <param name="e">追加されたデバイスを返します。</param>
        private void DeviceRepository_RootDeviceAdded(object sender, DeviceRelatedEventArgs e)
        {
            // Receivers arrive either directly or as children of a portable base unit; other
            // device types are ignored and cause no rebuild.
            IDevice device = e.Device;

            if ((device as IReceiver) != null)
            {
                // AllReceivers is changed under the lock the rebuild takes, so a rebuild on
                // another thread never enumerates it mid-change; the rebuild itself runs after
                // this lock is released.
                lock (this)
                {
                    this.AllReceivers.Add(device as IReceiver);
                    (device as IReceiver).ObserveWeakly(Receiver_PropertyChanged);
                    ((device as IReceiver).GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>).ObserveWeakly(ReceiverDestination_PropertyChanged);
                }

                this.ReconstructScannableBandsAndReceivers();
            }
            else if ((device as IPortableBaseUnit) != null)
            {
                IPortableBaseUnit portableBaseUnit = device as IPortableBaseUnit;

                lock (this)
                {
                    // Only the unit's direct children are inspected, and every receiver child is
                    // added before a single rebuild runs.
                    foreach (var child in portableBaseUnit.Children)
                    {
                        if ((child as IReceiver) != null)
                        {
                            this.AllReceivers.Add(child as IReceiver);
                            (child as IReceiver).ObserveWeakly(Receiver_PropertyChanged);
                            ((child as IReceiver).GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>).ObserveWeakly(ReceiverDestination_PropertyChanged);
                        }
                    }
                }
                this.ReconstructScannableBandsAndReceivers();
            }
        }

        /// <summary>
        /// DeviceRepositoryからデバイスが削除された時に呼び出されます。
        /// Receiverが削除された場合は、
        /// スキャン可能なバンドと受信機のリストを更新します。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクトを返します。</param>
        /// <param name="e">削除されたデバイスを返します。</param>
        private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
        {
            // Mirrors the add handler: the receiver, or each receiver child of a removed base
            // unit, is dropped from AllReceivers and its observers detached before the list is
            // rebuilt.
            IDevice device = e.Device;
            if ((device as IReceiver) != null)
            {
                lock (this)
                {
                    this.AllReceivers.Remove(device as IReceiver);
                    (device as IReceiver).UnobserveWeakly(Receiver_PropertyChanged);
                    ((device as IReceiver).GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>).UnobserveWeakly(ReceiverDestination_PropertyChanged);
                }
                ReconstructScannableBandsAndReceivers();
            }
            else if ((device as IPortableBaseUnit) != null)
            {
                IPortableBaseUnit portableBaseUnit = device as IPortableBaseUnit;

                lock (this)
                {
                    foreach (var child in portableBaseUnit.Children)
                    {
                        if ((child as IReceiver) != null)
                        {
                            this.AllReceivers.Remove(child as IReceiver);
                            (child as IReceiver).UnobserveWeakly(Receiver_PropertyChanged);
                            ((child as IReceiver).GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>).UnobserveWeakly(ReceiverDestination_PropertyChanged);
                        }
                    }
                }
                this.ReconstructScannableBandsAndReceivers();
            }
        }

        /// <summary>
        /// デバイスが置き換えられた時に呼び出されます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクトを返します。</param>
        /// <param name="e">置き換えられたデバイスの情報を返します。</param>
        private void DeviceRepository_DeviceReplaced(object sender, DeviceReplacedEventArgs e)
        {
            // Only the new device is looked at, and only when it is a receiver: it is added and
            // observed like an added receiver, then the list is rebuilt.
            IReceiver newReceiver = e.NewDevice as IReceiver;
            if (newReceiver != null)
            {
                lock (this)
                {
                    this.AllReceivers.Add(newReceiver);
                    newReceiver.ObserveWeakly(Receiver_PropertyChanged);
                    (newReceiver.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>).ObserveWeakly(ReceiverDestination_PropertyChanged);
                }

                this.ReconstructScannableBandsAndReceivers();
            }
        }

        /// <summary>
        /// 登録されているレシーバーの状態が変更された時に呼び出されます
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクトを返します。</param>
        /// <param name="e">プロパティ変更に関する情報を返します。</param>
        private void Receiver_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Of a receiver's own property changes only Alive matters, since online-mode rebuilds
            // drop offline receivers.
            if (e.PropertyName == nameof(IDevice.Alive))
            {
                this.ReconstructScannableBandsAndReceivers();
            }
        }

        /// <summary>
        /// 登録されているレシーバーに変更された時に呼び出されます
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクトを返します。</param>
        /// <param name="e">プロパティ変更に関する情報を返します。</param>
        private void ReceiverDestination_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts to a new Destination value: the rebuild moves the receiver to the bands
            // matching its new code, and then any selected scan pair using this receiver is
            // removed from the scan parameters.
            if (e.PropertyName == nameof(IDeviceProperty<DestinationInfo>.Value))
            {
                this.ReconstructScannableBandsAndReceivers();

                // 現在選択されているスキャン対象Bandとレシーバーのペアをすべて取得し、前回のペアと比較して変化したレシーバーを取得し
                // その変化したレシーバーが現在選択されているスキャン対象Bandとレシーバーのペアのどこに含まれているか確認し、
                // それを除外して再設定します
                var oldScanReceiverAndBandPairs =  this.SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs;
                var newScanReceiverAndBandPairs = oldScanReceiverAndBandPairs.ToList();
                foreach (var oldScanReceiverAndBandPair in oldScanReceiverAndBandPairs)
                {
                    // The sender is the Destination property object, so a pair is matched by
                    // comparing the sender with its receiver's Destination property; a pair with a
                    // null receiver yields null and never matches.
                    var destinationProperty = oldScanReceiverAndBandPair.Item1?.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>;
                    if (sender == destinationProperty)
                    {
                        newScanReceiverAndBandPairs.Remove(oldScanReceiverAndBandPair);
                    }
                }
                // Pairs are written back and the event raised only if at least one pair was
                // removed, e.g. 3 pairs before and 2 after; this event can follow one already
                // raised by the rebuild above.
                if (oldScanReceiverAndBandPairs.Count > newScanReceiverAndBandPairs.Count)
                {
                    this.SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs = newScanReceiverAndBandPairs;
                    ScannableBandsAndReceiversChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// SpectrumScanParameterForAnalyzerのプロパティ変更イベント
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクトを返します。</param>
        /// <param name="e">プロパティ変更に関する情報を返します。</param>
        private void SpectrumScanParameterForAnalyzer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the selected pairs can change whether a live receiver is selected,
            // so other properties are ignored.
            if (e.PropertyName == nameof(this.SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs))
            {
                this.CheckExistsScanStartableReceiver();
            }
        }

        /// <summary>
        /// レシーバー生存変更イベントが発生したタイミングで、スキャン可能リストを再構築する
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void SpectrumScanParameterForAnalyzer_ReceiversAliveStatusChanged(object sender, EventArgs e)
        {
            // Runningモードの場合は、SpectrumScanParameter内のスキャン対象レシーバーリストに対して
            // 機材の状況が変化したことによって、リストを変更しなくてはならない場合は再設定する
            this.ReconstructScannableBandsAndReceivers();

            // Only in Online mode are pairs whose receiver went offline removed from the active
            // scan selection. Pairs with a null receiver are kept.
            if (this.Configuration.RunningModeState == RunningModeState.Online)
            {
                // In this state the filtered list is written back whether or not any pair was
                // removed.
                var oldScanReceiverAndBandPairs = this.SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs;
                var newScanReceiverAndBandPairs = oldScanReceiverAndBandPairs.ToList();
                foreach (var oldScanReceiverAndBandPair in oldScanReceiverAndBandPairs)
                {
                    var receiver = oldScanReceiverAndBandPair.Item1;
                    if (receiver != null && !receiver.Alive)
                    {
                        newScanReceiverAndBandPairs.Remove(oldScanReceiverAndBandPair);
                    }
                }
                this.SpectrumScanParameterForAnalyzer.ScanReceiverAndBandPairs = newScanReceiverAndBandPairs;
            }

            // The flag is rechecked last, so it reflects both the Alive changes and any pairs just
            // removed.
            this.CheckExistsScanStartableReceiver();
        }

        /// <summary>
        /// A change of the receiver chosen for scanning only needs the flag rechecked; the set list
        /// does not depend on it.
        /// </summary>
        private void SpectrumScanParameterForAnalyzer_ReceiverToScanChanged(object sender, EventArgs e)
        {
            this.CheckExistsScanStartableReceiver();
        }

        /// <summary>
        /// Configurationのプロパティ変更イベント
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクトを返します。</param>
        /// <param name="e">プロパティ変更に関する情報を返します。</param>
        private void Configuration_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the OnlineMode switch triggers work here, because it decides whether offline
            // receivers are filtered out of the sets.
            if (e.PropertyName == nameof(this.Configuration.OnlineMode))
            {
                // オンラインモード/オフラインモードの切り換え時にリストの再構築・チェックを行います
                this.ReconstructScannableBandsAndReceivers();
                // The selected-receiver flag is also recomputed once the rebuild has finished.
                this.CheckExistsScanStartableReceiver();
            }
        }
    }
}
