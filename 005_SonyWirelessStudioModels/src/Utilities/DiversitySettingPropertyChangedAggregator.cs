/*
 * Keeps the aggregator's set of watched senders equal to the diversity setting properties of all
 * DWR devices in a device repository. Each root device addition, removal or replacement in the
 * repository triggers a full rebuild of that array. The property setter then swaps the old senders
 * for the new ones through RemoveSender and AddSender. Cleanup detaches the repository handlers so
 * the repository stops calling back into this object.
 */
using Sony.WirelessStudio.ModelInterfaces;
using GalaSoft.MvvmLight;
using System;
using System.Linq;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// 受信機ズバージョンの PropertyChanged イベントをまとめます。
    /// </summary>
    internal class DiversitySettingPropertyChangedAggregator : PropertyChangedEventAggregator, ICleanup
    {
        /// <summary>
        /// Set once in the constructor; its events drive every rebuild.
        /// </summary>
        private IDeviceRepository _deviceRepository;
        /// <summary>
        /// Read and written only through DiversitySettingProperties, which takes lock (this).
        /// </summary>
        private object[] _diversitySettingProperties;

        /// <summary>
        /// コンストラクターです
        /// </summary>
        /// <param name="deviceRepository">IDeviceRepository オブジェクト</param>
        public DiversitySettingPropertyChangedAggregator(IDeviceRepository deviceRepository)
        {
            if (deviceRepository == null)
            {
                throw new ArgumentNullException(nameof(deviceRepository));
            }

            _deviceRepository = deviceRepository;
            // Handlers are attached before the first rebuild, so every repository change after
            // construction triggers another one.
            _deviceRepository.RootDeviceAdded += DeviceRepository_RootDeviceAdded;
            _deviceRepository.DeviceRemoved += DeviceRepository_DeviceRemoved;
            _deviceRepository.DeviceReplaced += DeviceRepository_DeviceReplaced;
            UpdateDiversitySettingProperties();
        }

        /// <summary>
        /// DeviceRepository のイベント購読を解除する
        /// </summary>
        public void Cleanup()
        {
            // Removes exactly the three handlers attached in the constructor; senders already
            // registered stay registered.
            _deviceRepository.RootDeviceAdded -= DeviceRepository_RootDeviceAdded;
            _deviceRepository.DeviceRemoved -= DeviceRepository_DeviceRemoved;
            _deviceRepository.DeviceReplaced -= DeviceRepository_DeviceReplaced;
        }

        /// <summary>
        /// 集計する受信機ダイバーシティ設定プロパティ（配列）
        /// 設定時に、既存の対象から除外して新規オブジェクトを集計対象に追加する。
        /// </summary>
        private object[] DiversitySettingProperties
        {
            get
            {
                lock (this)
                {
                    return _diversitySettingProperties;
                }
            }

            set
            {
                lock (this)
                {
                    // Each rebuild produces a new array, so this reference check passes on every
                    // update, and all senders are removed and re-added, including unchanged ones.
                    if (_diversitySettingProperties != value)
                    {
                        if (_diversitySettingProperties != null)
                        {
                            // Old senders are removed before new ones are added, and both steps
                            // happen under the same lock, so the getter never returns a
                            // half-swapped state.
                            foreach (object @object in _diversitySettingProperties)
                            {
                                this.RemoveSender(@object);
                            }
                        }
                        _diversitySettingProperties = value;
                        if (_diversitySettingProperties != null)
                        {
                            foreach (object @object in _diversitySettingProperties)
                            {
                                this.AddSender(@object);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 受信機ズバージョンを更新する
        /// 設定は DiversitySettingProperties を使用する
        /// </summary>
        private void UpdateDiversitySettingProperties()
        {
            // Only devices whose Type is DWR are taken, and each is cast with as IReceiver before
            // its DiversitySettingProperty is read.
            object[] devices = _deviceRepository.FindDevices((IDevice x) => x.Type == DeviceType.DWR).Select((IDevice device) => (device as IReceiver).DiversitySettingProperty).ToArray();
            this.DiversitySettingProperties = devices;
        }

        /// <summary>
        /// DeviceRepository の RootDeviceAdded の delegate
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void DeviceRepository_RootDeviceAdded(object sender, DeviceRelatedEventArgs e)
        {
            // All three handlers ignore the event arguments and rebuild from the whole repository.
            UpdateDiversitySettingProperties();
        }

        /// <summary>
        /// DeviceRepository の DeviceRemoved の delegate
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
        {
            UpdateDiversitySettingProperties();
        }

        /// <summary>
        /// DeviceRepository の DeviceReplaced の delegate
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void DeviceRepository_DeviceReplaced(object sender, DeviceReplacedEventArgs e)
        {
            UpdateDiversitySettingProperties();
        }
    }
}
