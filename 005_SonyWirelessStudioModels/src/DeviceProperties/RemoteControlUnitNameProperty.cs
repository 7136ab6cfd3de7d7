/*
 * Presents a remote control unit's name as a read-only name property: IsEnabled, IsNoFunction and
 * IsNoData are fixed at false. Value returns RMUName, with null turned into an empty string, and
 * DisplayName combines the name and IP address through DeviceUtility. Initialize subscribes to the
 * status object's PropertyChanged and Cleanup unsubscribes with the same handler, so the two calls
 * must be paired. Between those calls, a change to IPAddress or RMUName raises PropertyChanged for
 * both Value and DisplayName.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.ComponentModel;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// リモコンユニット名プロパティの実装クラスです。
    /// </summary>
    internal class RemoteControlUnitNameProperty
        : ObservableObject, IDeviceNameProperty, IInitialize, ICleanup
    {
        #region 初期化/解放(IInitialize,ICleanup)

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="rmuStatus">リモコンユニット状態オブジェクトです。</param>
        public RemoteControlUnitNameProperty(IRemoteControlUnitStatus rmuStatus)
        {
            if (rmuStatus == null)
            {
                // Every getter and both Initialize and Cleanup dereference the status object, so a
                // null status is rejected at construction.
                throw new ArgumentNullException("rmuStatus");
            }

            this.RemoteControlUnitStatus = rmuStatus;
        }

        /// <summary>
        /// リモコンユニット状態オブジェクトを取得します。
        /// </summary>
        private IRemoteControlUnitStatus RemoteControlUnitStatus
        {
            get;
        }
        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize()
        {
            // Until this runs, Value and DisplayName still read current data but raise no change
            // notifications.
            PropertyChangedEventHelper.Observe(this.RemoteControlUnitStatus, this.RemoteControlUnitStatus_PropertyChanged);
        }

        /// <summary>
        /// 解放処理
        /// </summary>
        public void Cleanup()
        {
            // Passes the same handler used in Initialize so that exactly that subscription is
            // removed.
            PropertyChangedEventHelper.Unobserve(this.RemoteControlUnitStatus, this.RemoteControlUnitStatus_PropertyChanged);
        }
        #endregion

        #region プロパティ(IDeviceNameProperty)

        /// <summary>
        /// 設定が有効かどうかを示す値を取得します。
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // There is no setter for Value, and IsEnabled is always false, so this name is
                // never editable through this property.
                return false;
            }
        }
        /// <summary>
        /// 機能有り/機能無しの状態かどうかを示します。
        /// </summary>
        public bool IsNoFunction
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// データ無しの状態かどうかを示します。
        /// </summary>
        public bool IsNoData
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// リモコンユニット名を取得します。
        /// </summary>
        public string Value
        {
            get
            {
                string name = this.RemoteControlUnitStatus.RMUName;
                // A missing name becomes an empty string here. DisplayName passes RMUName to
                // GetDisplayName unchanged, even when it is null.
                if (name == null)
                {
                    return string.Empty;
                }

                return name;
            }
        }
        /// <summary>
        /// リモコンユニット名を画面表示用に取得します。
        /// (端末名が設定されている場合は、IPアドレスを添えて。)
        /// </summary>
        public string DisplayName
        {
            get
            {
                return DeviceUtility.GetDisplayName(this.RemoteControlUnitStatus.RMUName, this.RemoteControlUnitStatus.IPAddress);
            }
        }
        #endregion

        #region 通知処理

        /// <summary>
        /// _RemoteControlUnitStatusのPropertyChangedイベントを受け取った時の処理を実装します。
        /// </summary>
        /// <param name="sender">イベントの発生元です。</param>
        /// <param name="e">イベントの引数です。</param>
        private void RemoteControlUnitStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Both names raise both notifications; every other property name on the status
                // object is ignored.
                case "IPAddress":
                case "RMUName":
                    this.RaisePropertyChanged("Value");
                    this.RaisePropertyChanged("DisplayName");
                    break;
            }
        }
        #endregion
    }
}
