using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Dante ネットワークインターフェース設定機能を表します。
    /// </summary>
    public interface IDanteNetworkInterfaceSetting
    {
        /// <summary>
        /// Dante ネットワークインターフェースとして設定できる最大の個数
        /// </summary>
        int MaxNumberOfNetworkInterfaces
        {
            // The index passed to SetNetworkInterfaceAt is expected to be below this count.
            get;
        }

        /// <summary>
        /// Dante ネットワークインターフェース
        /// </summary>
        INetworkInterface[] NetworkInterfaces
        {
            // Change entries through SetNetworkInterfaceAt. Entries can fall out of step with the
            // available interfaces; ReconcileNetworkInterfaces, or auto reconcile between
            // StartAutoReconcile and StopAutoReconcile, realigns them.
            get;
        }

        /// <summary>
        /// 使用可能なネットワークインターフェースの一覧を取得します。
        /// </summary>
        /// <returns>Dante ネットワークインターフェース</returns>
        INetworkInterface[] GetAvailableNetworkInterfaces();

        /// <summary>
        /// 指定したインデックスのネットワークインターフェースを設定します。
        /// </summary>
        /// <param name="index">要素の格納位置</param>
        /// <param name="netif">設定するネットワークインターフェース</param>
        void SetNetworkInterfaceAt(int index, INetworkInterface netif);

        /// <summary>
        /// 利用可能なネットワークインターフェースと<see cref="NetworkInterfaces"/>の整合をとります。
        /// </summary>
        void ReconcileNetworkInterfaces();

        /// <summary>
        /// 利用可能なネットワークインターフェースの状態の変化に応じて、自動的に整合をとる設定にします。
        /// </summary>
        void StartAutoReconcile();

        /// <summary>
        /// 利用可能なネットワークインターフェースの状態の変化に応じた整合処理を行わない設定にします。
        /// </summary>
        void StopAutoReconcile();

        /// <summary>
        /// 利用可能なネットワークインターフェースが変更された時のイベント。
        /// </summary>
        event EventHandler AvailableNetworkInterfacesChanged;

        /// <summary>
        /// ネットワークインターフェースが変更された時のイベント。
        /// </summary>
        event EventHandler NetworkInterfacesChanged;
    }
}
