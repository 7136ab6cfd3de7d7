using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Dante ネットワーク設定のエラー原因を表します。
    /// </summary>
    public enum DanteNetworkInterfaceSettingErrorReason
    {
        /// <summary>
        /// エラーはありません
        /// </summary>
        NoError,

        /// <summary>
        /// 存在しないネットワークインターフェース
        /// </summary>
        NonExistentInterface,

        /// <summary>
        /// Dante1, 2 が同一サブネットワーク
        /// </summary>
        SameSubnet
    }

    /// <summary>
    /// Dante ネットワーク設定の共有方式を表します。
    /// </summary>
    public enum DanteNetworkInterfaceSettingType
    {
        /// <summary>
        /// 個別
        /// </summary>
        Individual = 0,

        /// <summary>
        /// 共有
        /// </summary>
        Shared = 1
    }

    /// <summary>
    /// Dante ネットワーク設定機能を表します。
    /// </summary>
    public interface IDanteNetworkConfigurationSetting
    {
        /// <summary>
        /// Dante ネットワーク設定が有効かどうかを取得します。
        /// </summary>
        bool Enabled
        {
            // EnabledChanged carries the new bool value, so handlers need not read Enabled again.
            get;
        }

        /// <summary>
        /// Dante ネットワーク設定の共有方式を取得します。
        /// </summary>
        DanteNetworkInterfaceSettingType NetworkInterfaceSettingType
        {
            // Individual is zero and Shared one. GetNetworkInterfaceSetting takes the type, so a
            // setting exists for each. Call Commit only after CanCommit returns true. Its reason
            // is NonExistentInterface when an interface is absent, or SameSubnet when Dante 1 and
            // 2 share one subnet. GetError reports the current reason. RevertEdit overwrites
            // pending edits with the last committed values.
            get;
        }

        /// <summary>
        /// Dante ネットワーク設定を取得します。
        /// </summary>
        /// <param name="type">取得するネットワーク設定の共有方式を指定します。</param>
        /// <returns>Dante ネットワーク設定</returns>
        IDanteNetworkInterfaceSetting GetNetworkInterfaceSetting(DanteNetworkInterfaceSettingType type);

        /// <summary>
        /// 指定したネットワークインターフェース設定を適用することが可能かどうかを判断します。
        /// </summary>
        /// <param name="netifSetting">適用するネットワーク設定</param>
        /// <param name="reason">適用することが不可能な場合はその理由</param>
        /// <returns>適用することが可能な場合は <see langword="true" />、不可能な場合は <see langword="false" /></returns>
        bool CanCommit(IDanteNetworkInterfaceSetting netifSetting, out DanteNetworkInterfaceSettingErrorReason reason);

        /// <summary>
        /// 確定した<see cref="IDanteNetworkInterfaceSetting"/>をシステムへ適用します。
        /// </summary>
        /// <param name="netifSetting">確定した<see cref="IDanteNetworkInterfaceSetting"/></param>
        void Commit(IDanteNetworkInterfaceSetting netifSetting);

        /// <summary>
        /// 最後の確定値で編集状態を上書きします。
        /// </summary>
        void RevertEdit();

        /// <summary>
        /// Dante ネットワーク設定のエラー原因を取得します。
        /// </summary>
        /// <returns>Dante ネットワーク設定のエラー原因</returns>
        DanteNetworkInterfaceSettingErrorReason GetError();

        /// <summary>
        /// Dante ネットワーク設定の有効状態が変更された時のイベント。
        /// </summary>
        event EventHandler<GenericEventArgs<bool>> EnabledChanged;
    }
}
