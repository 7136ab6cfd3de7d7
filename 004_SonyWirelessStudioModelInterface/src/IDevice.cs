using System.Net;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスを表すインターフェースです。
    /// </summary>
    /// <seealso cref="Toolkit.ITwoWayTreeNode{IDevice}" />
    /// <seealso cref="IDevicePropertyBag" />
    public interface IDevice : ITwoWayTreeNode<IDevice>, IDevicePropertyBag
    {

        /// <summary>
        /// デバイスの種類を表す値を取得します。
        /// </summary>
        DeviceType Type
        {
            // Fixed per instance. Only Model and IPAddress among the identity members are
            // settable.
            get;
        }


        /// <summary>
        /// デバイスのモデルを取得または設定します。
        /// </summary>
        DeviceModel Model
        {
            // Settable, but check CanSetModel first, since it reports whether this device accepts
            // the given model.
            get;
            set;
        }

        /// <summary>
        /// デバイスの IP アドレスを取得または設定します。
        /// </summary>
        IPAddress IPAddress
        {
            // A System.Net.IPAddress here, while battery charger status keeps addresses as
            // strings.
            get;
            set;
        }


        /// <summary>
        /// デバイスの名称を取得します。
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// デバイスが接続状態かどうかを取得します。
        /// </summary>
        bool Alive
        {
            get;
        }


        /// <summary>
        /// デバイスのソフトウェアのバージョン情報を取得します。
        /// </summary>
        string SystemVersion
        {
            get;
        }


        /// <summary>
        /// デバイスのステータスを取得します。
        /// </summary>
        IDeviceStatus DeviceStatus
        {
            get;
        }

        /// <summary>
        /// 所有する子デバイスの数を表す値を取得します。
        /// </summary>
        int NumberOfChildren
        {
            // The current child count. MaximumNumberOfChildren gives the cap.
            get;
        }

        /// <summary>
        /// 所有できる子デバイスの最大数を表す値を取得します。
        /// 決まっていないデバイスの場合は 0 が返却されます。
        /// </summary>
        int MaximumNumberOfChildren
        {
            // Zero means no fixed limit, not that children are forbidden, so test for zero before
            // using it as a bound.
            get;
        }


        /// <summary>
        /// 親デバイスを取得または設定します。
        /// </summary>
        new IDevice ParentDevice
        {
            // Declared new, so a caller holding only a base interface reference binds to the base
            // member of this name, not this one.
            get;
            set;
        }


        /// <summary>
        /// コア側デバイスのハンドルを取得または設定します。
        /// </summary>
        uint CoreDeviceHandle
        {
            // Links this device to its core-side counterpart. IsDeviceForHandle matches a handle
            // of this kind.
            get;
            set;
        }


        /// <summary>
        /// デバイスが外部から削除された場合に発生するイベントです。
        /// </summary>
        event DeviceRelatedEventHandler DeviceRemoved;

        /// <summary>
        /// 指定したデバイスハンドルが指す先のデバイスであるかどうかを判断します。
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <returns>
        ///   <see langword="true" />=対象のデバイスハンドルが指す先のデバイス<br />
        ///   <see langword="false" />=対象のデバイスハンドルが指す先以外<br />
        /// </returns>
        bool IsDeviceForHandle(uint handle);

        /// <summary>
        /// 指定したデバイスモデルに設定できるかどうかを判断します。
        /// </summary>
        /// <param name="model">判断するデバイスのモデル</param>
        /// <returns>設定できる場合は <see langword="true" />、設定できない場合は<see langword="false" /></returns>
        bool CanSetModel(DeviceModel model);

        /// <summary>
        /// 指定したチャンネルの子デバイスを取得します。
        /// </summary>
        /// <param name="channelIndex">取得する子デバイスのチャンネル番号</param>
        /// <returns>子デバイス</returns>
        IDevice ChildDeviceAt(int channelIndex);

        /// <summary>
        /// 指定したチャンネルの子デバイスを置き替えます。
        /// </summary>
        /// <param name="channelIndex">置き替える対象となる子デバイスのチャンネル</param>
        /// <param name="device">置き変える子デバイス</param>
        void ReplaceChildDevice(int channelIndex, IDevice device);

        /// <summary>
        /// 指定した子デバイスを削除します。
        /// </summary>
        /// <param name="device">削除する子デバイス</param>
        bool RemoveChildDevice(IDevice device);

        /// <summary>
        /// 現在のデバイスを親デバイスから外します。
        /// </summary>
        bool RemoveFromParentDevice();


        /// <summary>
        /// デバイスを接続する機能を取得します。
        /// </summary>
        IStandardDeviceOperation ConnectOperation
        {
            // Status refreshes come in three forms: UpdateAllStatus with no argument,
            // UpdateAllStatus with a core device object, and UpdateAlmostAll with modified flags
            // passed as an int.
            get;
        }

        /// <summary>
        /// ステータスを更新します。
        /// </summary>
        void UpdateAllStatus();

        /// <summary>
        /// コア側のデバイスを使用してステータスを更新します。
        /// </summary>
        /// <param name="coreDevice">更新に使用するコア側のデバイス</param>
        void UpdateAllStatus(object coreDevice);


        /// <summary>
        /// 変更フラグに基づいてステータスを更新します。
        /// </summary>
        /// <param name="modifiedFlags">変更フラグ</param>
        void UpdateAlmostAll(int modifiedFlags);

    }
}
