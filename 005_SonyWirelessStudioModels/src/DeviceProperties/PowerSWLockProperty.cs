/*
 * Exposes one receiver channel's Power SW Lock flag as an editable boolean property. CheckEnabled
 * picks an enablement rule by device model and, for DWR_R01D, by system version. CheckNoData
 * decides when the channel metadata cannot yet be shown, and CreateAvailableValues offers false
 * and true unless there is no data. SetValue writes the flag to the device or only to local
 * metadata. State is read from the DeviceStatus, ReceiverStatus and ReceiverChannelStatus objects
 * held by the base class. Change notifications from them are filtered by name in each ShouldHandle
 * method, then mark the cached enabled, no-data, value and available-values results dirty.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Power SW Lockプロパティの実装クラスです。
    /// </summary>
    internal class PowerSWLockProperty
        : SelectableReceiverChannelPropertyBase<bool>, IDevicePropertyEditor<bool>
    {
        #region 初期化/解放(IInitialize,ICleanup)

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="configuration">設定オブジェクトです。</param>
        /// <param name="receiverCommand">レシーバーコマンドオブジェクトです。</param>
        /// <param name="receiverStatus">レシーバー状態オブジェクトです。</param>
        /// <param name="receiverChannelStatus">レシーバーチャンネル状態オブジェクトです。</param>
        public PowerSWLockProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 設定が有効かどうか(オンラインでリモコンが接続されていて、使用可能か)を調べます。
        /// </summary>
        protected override bool CheckEnabled()
        {
            // The rule depends on the model, so a DeviceModel change must mark IsEnabled dirty,
            // which OnDeviceStatusPropertyChanged does.
            switch (this.ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                    // DWR_R01D below version 1.20, as judged by SystemVersionUtility.LessThan1_20,
                    // gets the restricted rule; from 1.20 on it uses the same rule as DWR_R02D.
                    if (SystemVersionUtility.LessThan1_20(this.ReceiverStatus.SystemVersion))
                    {
                        return this.CheckEnabled_DWR_R01D_LessThanVer1_20();
                    }
                    else
                    {
                        return this.CheckEnabled_Standard();
                    }
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                    return this.CheckEnabled_Standard();
                // DWR_P01DN uses the standard checks plus a per-channel power switch check.
                case DeviceModel.DWR_P01DN:
                    return this.CheckEnabled_DWR_P01DN();
                default:
                    // Any model not listed here returns false, so the property stays disabled for
                    // it.
                    return false;
            }
        }

        //------------------------------------------------
        // 個々のデバイスモデルのCheckEnabledの中身をメソッドにして読みやすくしています。

        /// <summary>
        /// DWR_R01DかつVer.1.20未満ならこちら
        /// </summary>
        /// <returns></returns>
        private bool CheckEnabled_DWR_R01D_LessThanVer1_20()
        {
            // On this older firmware the flag is editable only offline; while online it is
            // disabled whatever the link or metadata state.
            return (!this.DeviceStatus.OnlineMode);
        }
        /// <summary>
        /// 標準的なモデル
        /// </summary>
        private bool CheckEnabled_Standard()
        {
            // Offline, SetValue writes only the local metadata, so no receiver checks are needed
            // and the property is enabled. Online, every following condition must hold, and the
            // first one that fails returns false.
            if (!this.DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!this.ReceiverStatus.Alive)
            {
                return false;
            }

            if (!this.ReceiverChannelStatus.Metadata.MetaSync)
            {
                return false;
            }

            if (!this.ReceiverChannelStatus.RmStatus.IsLink)
            {
                return false;
            }

            // The remote's reported version must pass RMVersionUtility.SupportsWSVer3; a Version
            // change therefore marks IsEnabled dirty.
            if (!RMVersionUtility.SupportsWSVer3(this.ReceiverChannelStatus.RmStatus.Version))
            {
                return false;
            }

            // An Invalid FlgVersion disables editing. While online with a live receiver it also
            // makes CheckNoData return true.
            if (this.ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// DWR_P01DN
        /// </summary>
        private bool CheckEnabled_DWR_P01DN()
        {
            // The same sequence as CheckEnabled_Standard, with one extra condition at the end.
            if (!this.DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!this.ReceiverStatus.Alive)
            {
                return false;
            }

            if (!this.ReceiverChannelStatus.Metadata.MetaSync)
            {
                return false;
            }

            if (!this.ReceiverChannelStatus.RmStatus.IsLink)
            {
                return false;
            }

            if (!RMVersionUtility.SupportsWSVer3(this.ReceiverChannelStatus.RmStatus.Version))
            {
                return false;
            }

            if (this.ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid)
            {
                return false;
            }

            // The power switch of this channel (ReceiverChannelIndex) must be on. This is why
            // IsPowerSwCH1 and IsPowerSwCH2 changes mark IsEnabled dirty.
            if (!this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelIndex))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region 更新

        protected override void MakeIsNoDataDirtyWithoutLock()
        {
            // CreateAvailableValues reads IsNoData, so whenever no-data is marked dirty the
            // available-values list must be invalidated as well.
            base.MakeIsNoDataDirtyWithoutLock();
            this.MakeAvailableValuesDirtyWithoutLock();
        }
        #endregion

        #region 内部処理

        /// <summary>
        /// データ無し状態かどうかを調べるチェック処理をオーバーライドするメソッドです。
        /// </summary>
        protected override bool CheckNoData()
        {
            // Offline, or with a receiver that is not alive, the property is never in the no-data
            // state, although CheckEnabled_Standard disables it when the receiver is not alive.
            if (!this.DeviceStatus.OnlineMode)
            {
                return false;
            }

            if (!this.ReceiverStatus.Alive)
            {
                return false;
            }

            // Online with a live receiver, data is missing until metadata has synchronised and
            // FlgVersion is valid.
            if (!this.ReceiverChannelStatus.Metadata.MetaSync)
            {
                return true;
            }

            if (this.ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 引数の値がレシーバーチャンネルの現在の値と等しいかどうかを調べます。
        /// </summary>
        /// <param name="value">チェックする値です。</param>
        protected override bool ValueIsCurrentValue(bool value)
        {
            // The current value is the PowerSWLock stored in the channel metadata, which SetValue
            // updates.
            return value == this.ReceiverChannelStatus.Metadata.PowerSWLock;
        }
        /// <summary>
        /// 無効な値かどうかを調べます。
        /// </summary>
        protected override bool InvalidValue()
        {
            // 有効/無効の2値なので、無効な値は無し
            return false;
        }
        /// <summary>
        /// 2つの値が等しいかどうかを調べます。
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        protected override bool ValuesEqual(bool value1, bool value2)
        {
            return (value1 == value2);
        }
        /// <summary>
        /// 利用可能な値のリストを作ります。
        /// </summary>
        protected override List<bool> CreateAvailableValues()
        {
            // Returns an empty list in the no-data state, so nothing is selectable. Otherwise the
            // list is always false followed by true.
            List<bool> availableValues = new List<bool>();

            if (this.IsNoData)
            {
                return availableValues;
            }

            availableValues.Add(false);
            availableValues.Add(true);

            return availableValues;
        }
        #endregion

        #region 設定処理

        /// <summary>
        /// 機器の値を設定する処理を実装します。
        /// (チェックは行われません。)
        /// </summary>
        /// <param name="value">値です。</param>
        public void SetValue(bool value)
        {
            // Online, the local metadata changes only if the receiver is alive and
            // TX_POWER_SW_LOCK returns true. If either fails, the value is left as it was and
            // nothing is reported to the caller.
            if (this.DeviceStatus.OnlineMode)
            {
                if (this.ReceiverStatus.Alive)
                {
                    if (this.ReceiverCommand.TX_POWER_SW_LOCK(this.ReceiverChannelIndex, value))
                    {
                        this.ReceiverChannelStatus.Metadata.PowerSWLock = value;
                    }
                }
            }
            else
            {
                // Offline, no command is sent and only the local metadata is changed.
                this.ReceiverChannelStatus.Metadata.PowerSWLock = value;
            }
        }
        #endregion

        #region 通知処理

        /// <summary>
        /// _DeviceStatusのPropertyChangedイベントを受け取るかどうかを決定する処理をオーバーライドして実装します。
        /// </summary>
        /// <param name="propertyName">PropertyChangedイベントに通知されたプロパティ名です。</param>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // ここで管理しているプロパティ名だけを処理します。
            if ((propertyName == "RunningMode") || (propertyName == "DeviceModel") || (propertyName == "Alive"))
            {
                // The names accepted here must match those handled in
                // OnDeviceStatusPropertyChanged; a name accepted here but not listed there is
                // ignored.
                return true;
            }

            return false;
        }
        /// <summary>
        /// _DeviceStatusのPropertyChangedイベントを受け取った時の処理をオーバーライドして実装します。
        /// </summary>
        /// <param name="propertyName">PropertyChangedイベントに通知されたプロパティ名です。</param>
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            // 特にロックが必要な処理ではないので、単純に_Dirtyをセットするだけにしてあります。

            // ここで管理しているプロパティ名だけを処理します。
            if ((propertyName == "RunningMode") || (propertyName == "DeviceModel") || (propertyName == "Alive"))
            {
                // These names can change the model branch or the Alive checks used in CheckEnabled
                // and CheckNoData, so every cached result is marked dirty.
                this.MakeIsEnabledDirty();
                this.MakeIsNoDataDirty();
                this.MakeValueDirty();
                this.MakeAvailableValuesDirty();
            }
        }
        /// <summary>
        /// IReceiverStatusのCommomStatus部分のPropertyChangedイベントを受け取るかどうかを決定する処理を
        /// オーバーライドして実装します。
        /// </summary>
        /// <param name="propertyName">PropertyChangedイベントに通知されたプロパティ名です。</param>
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            // ここで管理しているプロパティ名だけを処理します。
            if ((propertyName == "IsPowerSwCH1") || (propertyName == "IsPowerSwCH2"))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// IReceiverStatusのCommonStatus部分のPropertyChangedイベントを受け取った時の処理をオーバーライドして実装します。
        /// </summary>
        /// <param name="propertyName">PropertyChangedイベントに通知されたプロパティ名です。</param>
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            // 特にロックが必要な処理ではないので、単純に_Dirtyをセットするだけにしてあります。

            // ここで管理しているプロパティ名だけを処理します。
            if ((propertyName == "IsPowerSwCH1") || (propertyName == "IsPowerSwCH2"))
            {
                // The power switch state feeds only the DWR_P01DN enablement check, so only
                // IsEnabled is marked dirty.
                this.MakeIsEnabledDirty();
            }
        }
        /// <summary>
        /// IReceiverChannelStatusのRmStatus部分のPropertyChangedイベントを受け取るかどうかを決定する処理を
        /// オーバーライドして実装します。
        /// </summary>
        /// <param name="propertyName">PropertyChangedイベントに通知されたプロパティ名です。</param>
        protected override bool ShouldHandleReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            // ここで管理しているプロパティ名だけを処理します。
            if ((propertyName == "IsLink") || (propertyName == "Version"))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// IReceiverChannelStatusのRmStatus部分のPropertyChangedイベントを受け取った時の処理を
        /// オーバーライドして実装します。
        /// </summary>
        /// <param name="propertyName">PropertyChangedイベントに通知されたプロパティ名です。</param>
        protected override void OnReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            // 特にロックが必要な処理ではないので、単純に_Dirtyをセットするだけにしてあります。

            // ここで管理しているプロパティ名だけを処理します。
            switch (propertyName)
            {
                case "IsLink":
                    // Link state is read only by the enablement checks.
                    this.MakeIsEnabledDirty();
                    break;
                case "Version":
                    // A version change affects the WSVer3 check and is also treated as able to
                    // change the value and available values.
                    this.MakeIsEnabledDirty();
                    this.MakeValueDirty();
                    this.MakeAvailableValuesDirty();
                    break;
            }
        }
        /// <summary>
        /// IReceiverChannelStatusのMetadata部分のPropertyChangedイベントを受け取るかどうかを決定する処理を
        /// オーバーライドして実装します。
        /// </summary>
        /// <param name="propertyName">PropertyChangedイベントに通知されたプロパティ名です。</param>
        protected override bool ShouldHandleReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            // ここで管理しているプロパティ名だけを処理します。
            if ((propertyName == "MetaSync")
            || (propertyName == "PowerSWLock")
            || (propertyName == "OtherRemoteSettingFlgVersion"))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// IReceiverChannelStatusのMetadata部分のPropertyChangedイベントを受け取った時の処理を
        /// オーバーライドして実装します。
        /// </summary>
        /// <param name="propertyName">PropertyChangedイベントに通知されたプロパティ名です。</param>
        protected override void OnReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            // 特にロックが必要な処理ではないので、単純に_Dirtyをセットするだけにしてあります。

            // ここで管理しているプロパティ名だけを処理します。
            switch (propertyName)
            {
                case "MetaSync":
                    // MetaSync is read by both CheckEnabled and CheckNoData.
                    this.MakeIsEnabledDirty();
                    this.MakeIsNoDataDirty();
                    break;
                case "PowerSWLock":
                    // Only ValueIsCurrentValue reads the flag itself, so enablement and no-data
                    // are left alone.
                    this.MakeValueDirty();
                    break;
                case "OtherRemoteSettingFlgVersion":
                    // FlgVersion is read by both CheckEnabled and CheckNoData, like MetaSync.
                    this.MakeIsEnabledDirty();
                    this.MakeIsNoDataDirty();
                    break;
            }
        }
        #endregion
    }
}
