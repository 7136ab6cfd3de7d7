/*
 * Keeps an ordered collection of battery-charger row view models in step with the device
 * repository and with messenger traffic. When the repository adds a root device that is a battery
 * charger, a row is created on the UI thread and added, and the whole collection is re-sorted by
 * IP address. When a charger is removed, its row is taken out and cleaned up. After a sort or a
 * removal, the index of the first selected row is sent as a SelectBCDwxNodeMessage. An incoming
 * SelectBCDwxControlMessage sets SelectedIndex, and a SortBCDwxViewerMessage forces a re-sort.
 */
#nullable enable
using System;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Messaging;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// BC-DWX Viewerクラス
    /// </summary>
    public class BCDwxViewerViewModel : ViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCDwxViewerViewModel():this(Context.Instance.ModelLocator.GetInstance<IDeviceRepository>(), Context.Instance.ModelLocator.GetInstance<IConfiguration>())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCDwxViewerViewModel(IDeviceRepository deviceRepository, IConfiguration configuration)
        {
            if (deviceRepository == null)
            {
                throw new ArgumentNullException(nameof(deviceRepository));
            }
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            this.DeviceRepository = deviceRepository;
            this.Configuration = configuration;

            this.controlViewModels = new ObservableCollection<BCDwxViewerControlViewModel>();

            // Registered with this instance as recipient and with the message's token, so only
            // sends that use SortBCDwxViewerMessage.Token reach this handler.
            Messenger.Default.Register<SortBCDwxViewerMessage>(this, SortBCDwxViewerMessage.Token,
                    (message) =>
                    {
                        this.SortBatteryCharger();
                    }
                    );
            // The device list selected the charger at this index (-1: none): the list box follows, and its
            // items set the chargers' IsSelected.
            Messenger.Default.Register<SelectBCDwxControlMessage>(this, SelectBCDwxControlMessage.Token,
                    (message) =>
                    {
                        this.SelectedIndex = message.SelectedIndex;
                    }
                    );

            // 各種イベントハンドラ
            this.DeviceRepository.RootDeviceAdded += this.DeviceRepository_RootDeviceAdded;
            // Both handlers act only on IBatteryCharger devices and do their collection work on
            // the UI thread.
            this.DeviceRepository.DeviceRemoved += this.DeviceRepository_DeviceRemoved;
        }

        /// <summary>BC-DWX Viewerの表示内容 を 設定／取得します</summary>
        public ObservableCollection<BCDwxViewerControlViewModel> ControlViewModels
        {
            get { return this.controlViewModels; }
            // The setter replaces the collection and always notifies, with no equality check; the
            // handlers below work on the field directly.
            set
            {
                this.controlViewModels = value;
                this.RaisePropertyChanged(nameof(this.ControlViewModels));
            }
        }

        /// <summary>List の選択番号を設定／取得します。型は int で-1 は選択無し（checked）</summary>
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }
            set
            {
                if (this.selectedIndex != value)
                {
                    this.selectedIndex = value;
                    this.RaisePropertyChanged(nameof(this.SelectedIndex));
                }
            }
        }

        private IChannelSelection ChannelSelection { get; }

        #region 内部フィールド

        private ObservableCollection<BCDwxViewerControlViewModel>? controlViewModels;

        /// <summary>
        /// Starts at 0; -1 means no selection.
        /// </summary>
        private int selectedIndex = 0;

        private IDeviceRepository DeviceRepository;

        private IConfiguration Configuration;

        #endregion

        #region 内部メソッド

        /// <summary>
        /// BC追加時のデリゲートメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceRepository_RootDeviceAdded(object? sender, DeviceRelatedEventArgs e)
        {
            var addedRootDevice = e.Device;

            // 追加されたBatteryCharger情報をListBoxに反映する処理
            if(addedRootDevice is IBatteryCharger)
            {
                // The row is built and added inside the UI-thread callback, so the
                // ObservableCollection is changed only there. Sorting right after the add moves
                // the new charger to its IP-ordered position.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    var bcDwxViewerVm = new BCDwxViewerControlViewModel(addedRootDevice as IBatteryCharger, this.Configuration);
                    this.controlViewModels.Add(bcDwxViewerVm);
                    this.SortBatteryCharger();
                });
            }
        }


        /// <summary>
        /// BC削除時のデリゲートメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceRepository_DeviceRemoved(object? sender, DeviceRelatedEventArgs e)
        {
            var removedDevice = e.Device;

            if(removedDevice is IBatteryCharger)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Rows are matched by reference to the removed device. The first match is
                    // removed and cleaned up, which releases its weak observations and its
                    // charge-mode source. If no row matches, the notification and the selection
                    // message still go out.
                    BCDwxViewerControlViewModel? targetBCDwxViewerVm = null;
                    foreach (BCDwxViewerControlViewModel vm in this.ControlViewModels)
                    {
                        if (removedDevice == vm.BatteryCharger)
                        {
                            targetBCDwxViewerVm = vm;
                            break;
                        }
                    }

                    if (targetBCDwxViewerVm != null)
                    {
                        this.controlViewModels.Remove(targetBCDwxViewerVm);
                        targetBCDwxViewerVm.Cleanup();
                    }

                    // ListBoxに反映
                    this.RaisePropertyChanged(nameof(ControlViewModels));

                    this.SearchSelectedControlIndex();
                });
            }
        }


        /// <summary>
        /// BatteryCharger情報のソート
        /// </summary>
        private void SortBatteryCharger()
        {
            if (this.controlViewModels == null)
            {
                return;
            }
            if (this.controlViewModels.Count == 0)
            {
                return;
            }
            // Copies the rows into a list, sorts it by each IP address converted to an unsigned
            // integer, empties the collection one row at a time, and re-adds the rows in order.
            // List.Sort is not stable, so rows with equal addresses may swap places. The comparer
            // expects every row's IPAddress to be set.
            List<BCDwxViewerControlViewModel> sortBatteryChagers = new List<BCDwxViewerControlViewModel>();
            foreach (BCDwxViewerControlViewModel vm in this.controlViewModels)
            {
                sortBatteryChagers.Add(vm);
            }

            sortBatteryChagers.Sort((x, y) =>
                 {
                     uint addressX = IPAddressUtility.ConvertToUINT(x.IPAddress!);
                     uint addressY = IPAddressUtility.ConvertToUINT(y.IPAddress!);

                     if (addressX < addressY)
                     {
                         return -1;
                     }
                     else if (addressX == addressY)
                     {
                         return 0;
                     }
                     else
                     {
                         return 1;
                     }
                 });


            while (this.RemoveBatteryCharger());


            // The loop above has emptied the collection, since RemoveBatteryCharger returns false
            // only once it is empty. The same row objects are re-added, so each row's IsSelected
            // survives the re-sort.
            foreach (BCDwxViewerControlViewModel sortVM in sortBatteryChagers)
            {
                this.controlViewModels.Add(sortVM);
            }

            // Re-announces the selected row's position after the reorder.
            this.SearchSelectedControlIndex();
        }

        /// <summary>
        /// Removes the first row, if there is one, and returns true. It returns false only when the
        /// collection is null or empty, which is what ends the caller's while loop.
        /// </summary>
        private bool RemoveBatteryCharger()
        {
            if(this.controlViewModels == null)
            {
                return false;
            }
            if(this.controlViewModels.Count == 0)
            {
                return false;
            }

            BCDwxViewerControlViewModel? targetBCDwxControlViewModel = null;

            // ListViewのソースの見直し
            foreach (var bcDwxControlViewModel in this.ControlViewModels)
            {
                targetBCDwxControlViewModel = bcDwxControlViewModel;
                break;
            }

            if (targetBCDwxControlViewModel != null)
            {
                this.controlViewModels.Remove(targetBCDwxControlViewModel);
            }

            return true;
        }

        /// <summary>
        /// 現在選択しているBatteryのIndexを探す
        /// </summary>
        private void SearchSelectedControlIndex()
        {
            if(this.controlViewModels == null)
            {
                return;
            }
            if(this.controlViewModels.Count == 0)
            {
                return;
            }
            // Only the first row with IsSelected set is reported; if no row is selected, no
            // message is sent.
            for (int idx = 0; idx < this.controlViewModels.Count; idx++)
            {
                // IsSelected が true であること。
                if (this.controlViewModels[idx].IsSelected)
                {
                    Messenger.Default.Send<SelectBCDwxNodeMessage>(new SelectBCDwxNodeMessage(idx), SelectBCDwxNodeMessage.Token);
                    break;
                }
            }
        }
        #endregion
    }
}
