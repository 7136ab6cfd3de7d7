/*
 * Adapts the application's IEngine interface onto a WirelessStudioEngine instance and turns the
 * engine's native notifications into .NET events. Nearly every interface method follows one
 * pattern: convert application enums and channel indices with TypeConverter.ToEngine, forward the
 * call to CoreEngine, log the arguments and any failure, and hand back the engine's result. A few
 * methods do more work: the receiver-list methods build engine lists and reject incomplete
 * entries, AddMessageLog rolls the message log into a per-day folder, and the search-status getter
 * maps engine codes onto application codes. The constructor registers a private callback with the
 * native library, and that callback decodes a notification code and two integers into the matching
 * event. The message-log members share state, so InitializeMessageLog has to succeed before
 * AddMessageLog can roll folders correctly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using GalsaVo;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using DwtInformation = Sony.WirelessStudio.ModelInterfaces.DwtInformation;
using log4net;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// エンジンの機能をラッピングするブリッジクラス
    /// </summary>
    public class EngineBridge : IEngine
    {
        #region プロパティ
        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// エンジンオブジェクト
        /// </summary>
        public WirelessStudioEngine CoreEngine { get; set; }

        /// <summary>
        /// 送付するメッセージログ出力フォルダ
        /// </summary>
        public string CurrentMessageLogOutputFolder { get; set; }

        /// <summary>
        /// エンジンからの通知を受けるコールバック
        /// </summary>
        private CoreEngineCallback Callback { get; set; }

        /// <summary>
        /// GCによるコールバック解放を防ぐためのハンドル
        /// </summary>
        private GCHandle GCHandle { get; set; }

        /// <summary>
        /// DetectDevice開始時に通知される(Dante検出の場合のみ)
        /// </summary>
        public event EventHandler<EventArgs> DetectDeviceBegin;

        /// <summary>
        /// DetectDevice進捗中に通知される(Dante検出の場合のみ)
        /// </summary>
        public event EventHandler<EngineProgressEventArgs> DetectDeviceProgress;

        /// <summary>
        /// DetectDevice完了時に通知される(Dante検出の場合のみ)
        /// </summary>
        public event EventHandler<EventArgs> DetectDeviceEnd;

        /// <summary>
        /// Detect済みのデバイスをLoadデバイスリストに読み込む開始時に通知される(Dante検出で無い場合のみ)
        /// </summary>
        public event EventHandler<EventArgs> LoadedDeviceBegin;

        /// <summary>
        /// Detect済みのデバイスをLoadデバイスリストに読み込む終了時に通知される(Dante検出で無い場合のみ)
        /// </summary>
        public event EventHandler<EventArgs> LoadedDeviceEnd;

        /// <summary>
        /// デバイスを検出したときに通知される(Dante検出で無い場合のみ)
        /// </summary>
        public event EventHandler<EngineDeviceRegistrationEventArgs> DeviceDetected;

        /// <summary>
        /// デバイスを登録したときに通知される
        /// </summary>
        public event EventHandler<EngineDeviceRegistrationEventArgs> DeviceRegistered;

        /// <summary>
        /// デバイスを登録解除したときに通知される
        /// </summary>
        public event EventHandler<EngineDeviceRegistrationEventArgs> DeviceUnregistered;

        /// <summary>
        /// すべてのデバイスが登録解除された
        /// </summary>
        public event EventHandler<EventArgs> DeviceUnregisteredAll;

        /// <summary>
        /// ほぼすべてのデバイス情報が更新されたとき
        /// </summary>
        public event EventHandler<EngineDeviceUpdatedAlmostAllEventArgs> DeviceUpdatedAlmostAll;

        /// <summary>
        /// 生存情報のみが更新されたとき、基本的な情報のみ提供する
        /// </summary>
        public event EventHandler<EngineBasicDeviceEventArgs> DeviceUpdatedSmall;

        /// <summary>
        /// デバイスの生死情報が更新されたとき
        /// </summary>
        public event EventHandler<EngineDeviceDeadOrAliveEventArgs> DeviceDeadOrAlive;

        /// <summary>
        /// SRDファイルを保存中の通知を開始
        /// </summary>
        public event EventHandler<EventArgs> SaveSRDFileBegin;

        /// <summary>
        /// SRDファイルを保存中の進捗を通知、Numerator: 処理済み Denominator: 処理全体
        /// </summary>
        public event EventHandler<EngineProgressEventArgs> SaveSRDFileProgress;

        /// <summary>
        /// SRDファイルを保存中の通知を完了
        /// </summary>
        public event EventHandler<EventArgs> SaveSRDFileEnd;

        /// <summary>
        /// デバイスの最初のポーリングが完了したとき
        /// </summary>
        public event EventHandler<EngineBasicDeviceEventArgs> DeviceFirstPolling;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EngineBridge()
        {
            // The engine object is created first so that every interface method has a target,
            // since all of them go through CoreEngine. CoreEngine is also publicly settable, but
            // the native callback registered below is bound to this bridge instance whichever
            // engine object CoreEngine later points at.
            CoreEngine = new WirelessStudioEngine();
            // Storing the delegate in a property keeps a managed reference to the exact delegate
            // instance handed to native code. A delegate created inline from the method group at
            // the registration call would be referenced by nothing on the managed side.
            Callback = CoreEngine_Callback;
            // A GCHandle of the default type keeps the delegate reachable, so the function pointer
            // marshalled to the native library stays callable for as long as the handle is held.
            // Without it the garbage collector could reclaim the delegate while the native side
            // still calls through its pointer.
            GCHandle = GCHandle.Alloc(Callback);

            // コールバックをDLLに登録する
            WSELIB_SetCallbackProc(Callback);
        }
        #endregion

        #region Wireless Studioの初期化 / 終了

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="location">ロケーション</param>
        /// <param name="deviceConfigFolder">デバイスコンフィグファイルのディレクトリ</param>
        bool IEngine.Initialize(Location location, string deviceConfigFolder)
        {
            // The application Location is converted to the engine's own location type before the
            // call. The engine's boolean is returned without logging, so a failed initialization
            // leaves no entry in the bridge's log.
            return CoreEngine.Initialize(TypeConverter.ToEngine(location), deviceConfigFolder);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="location">ロケーション</param>
        /// <param name="deviceConfigFolder">デバイスコンフィグのパス</param>
        /// <param name="pollingConfig">PollingConfig</param>
        bool IEngine.Initialize(Location location, string deviceConfigFolder, object pollingConfig)
        {
            // pollingConfig is cast with 'as', so an argument of any other type, or null, reaches
            // the engine as a null PollingConfig instead of raising an exception here. What a null
            // configuration means is decided by the engine.
            return CoreEngine.Initialize(TypeConverter.ToEngine(location), deviceConfigFolder, pollingConfig as PollingConfig);
        }

        /// <summary>
        /// 後処理
        /// </summary>
        bool IEngine.Uninitialize()
        {
            // This is a pure pass-through. No bridge state is reset, so the message-log parent
            // folder, output folder and date kept by InitializeMessageLog survive an Uninitialize.
            return CoreEngine.Uninitialize();
        }

        /// <summary>
        /// ロガーを開始する。
        /// </summary>
        /// <param name="logFilePath">ログファイルパス</param>
        /// <param name="logLevel">ログレベル</param>
        bool IEngine.StartLogger(string logFilePath, int logLevel)
        {
            // The path and level go to the engine unchanged. The level is a plain int whose
            // accepted range belongs to the engine and is not checked here. This engine-side log
            // is separate from the bridge's own static Log.
            return CoreEngine.StartLogger(logFilePath, logLevel);
        }

        /// <summary>
        /// ロガーを終了する。
        /// </summary>
        void IEngine.EndLogger()
        {
            // Stops only the engine-side logger; the bridge's static Log keeps writing.
            CoreEngine.EndLogger();
        }

        #endregion

        #region 機種初期化/機種の登録関連

        /// <summary>
        /// デバイス検出を開始する。
        /// </summary>
        /// <param name="deviceFinderParam">機器情報検出のためのパラメータ</param>
        /// <returns>true:成功 false:失敗</returns>
        bool IEngine.DetectDevice(object deviceFinderParam)
        {
            // deviceFinderParam is cast with 'as', so a wrong-typed argument reaches the engine as
            // null. The DetectDevice and LoadedDevice events raised from CoreEngine_Callback are
            // how the bridge reports detection progress. This method returns only the engine's
            // boolean.
            return CoreEngine.DetectDevice(deviceFinderParam as DeviceFinderParam);
        }

        /// <summary>
        /// コアエンジンから機種情報を取得する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        object IEngine.GetDevice(uint handle)
        {
            // The engine's device object is passed back typed as object, so callers have to cast
            // it to the engine's device type themselves.
            var device = CoreEngine.GetDevice(handle);
            // A null result is logged with the handle and still returned, so callers must check
            // for null rather than expect an exception.
            if (device == null)
            {
                Log.ErrorFormat("Handle={0}", handle);
            }
            return device;
        }

        /// <summary>
        /// デバイスを登録する。
        /// DetectDeviceでデバイスを検出したデバイスに対してのみ有効
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        bool IEngine.RegisterDevice(uint handle)
        {
            // The handle is logged before the engine call, so the request appears in the log even
            // when registration then fails.
            Log.InfoFormat("Handle={0}", handle);
            bool ret = CoreEngine.RegisterDevice(handle);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// デバイスを登録する
        /// </summary>
        /// <param name="deviceType">デバイスタイプ</param>
        /// <param name="deviceModel">デバイス機種</param>
        /// <param name="ipAddress">IPアドレス</param>
        bool IEngine.RegisterDevice(DeviceType deviceType, DeviceModel deviceModel, string ipAddress)
        {
            // This overload registers by type, model and address instead of by a handle from
            // DetectDevice. Both enums are converted with TypeConverter.ToEngine, but the log
            // shows the application values. The return value carries no handle, so callers learn
            // the new device's handle elsewhere, for example from the DeviceRegistered event
            // raised in CoreEngine_Callback.
            Log.InfoFormat("DeviceType={0} DeviceMode={1} IPAddress={2}", deviceType, deviceModel, ipAddress);
            bool ret = CoreEngine.RegisterDevice(TypeConverter.ToEngine(deviceType), TypeConverter.ToEngine(deviceModel), ipAddress);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// デバイスの登録を解除する
        /// DetectDeviceで検出し、登録したデバイスに対してのみ有効
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <returns>true:成功 false:失敗</returns>
        bool IEngine.UnregisterDevice(uint handle)
        {
            Log.InfoFormat("Handle={0}", handle);
            // The explicit branch gives the same result as storing and returning the engine's
            // boolean, with an error entry written on false.
            if (!CoreEngine.UnregisterDevice(handle))
            {
                Log.Error("");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定デバイスの再接続を試みる
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        bool IEngine.TryToReconnect(uint handle)
        {
            // The outcome is logged at info level whether or not reconnection succeeded, so a
            // false result is not recorded as an error here.
            bool reconnected = CoreEngine.TryToReconnect(handle);
            Log.InfoFormat("Handle={0}, Reconnected={1}", handle, reconnected);
            return reconnected;
        }

        /// <summary>
        /// 指定デバイスとの接続を開放する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        bool IEngine.Disconnect(uint handle)
        {
            Log.InfoFormat("Handle={0}", handle);
            // Same pattern as UnregisterDevice: the handle is logged first, and a false from the
            // engine adds an error entry and returns false.
            if (!CoreEngine.Disconnect(handle))
            {
                Log.Error("");
                return false;
            }
            return true;
        }

        /// <summary>
        /// デバイス検出処理中から切り替える
        /// </summary>
        bool IEngine.Online(bool startMonitoring)
        {
            Log.Info("");
            // startMonitoring is forwarded to the engine's OnLine. The bridge keeps no
            // online/offline flag, so repeated Online or Offline calls are judged only by the
            // engine.
            if (!CoreEngine.OnLine(startMonitoring))
            {
                Log.Error("");
                return false;
            }
            return true;
        }

        /// <summary>
        /// デバイス検出処理中に切り替える
        /// </summary>
        bool IEngine.Offline()
        {
            Log.Info("");
            // Counterpart of Online with the same logging pattern. Failure is reported only
            // through the return value and the error entry.
            if (!CoreEngine.OffLine())
            {
                Log.Error("");
                return false;
            }
            return true;
        }

        /// <summary>
        /// モニタリングを開始する
        /// </summary>
        /// <param name="deviceHandle">デバイスハンドル</param>
        bool IEngine.StartMonitor(uint deviceHandle)
        {
            Log.InfoFormat("Handle={0}", deviceHandle);
            // The bridge records no per-handle monitoring state. Whether a second StartMonitor for
            // the same handle, or an EndMonitor without a start, is accepted depends on the
            // engine.
            if (!CoreEngine.StartMonitor(deviceHandle))
            {
                Log.Error("");
                return false;
            }
            return true;
        }

        /// <summary>
        /// モニタリングを終了する
        /// </summary>
        /// <param name="deviceHandle">デバイスハンドル</param>
        bool IEngine.EndMonitor(uint deviceHandle)
        {
            Log.InfoFormat("Handle={0}", deviceHandle);
            // Mirrors StartMonitor: the handle is logged, the engine's EndMonitor is called, and a
            // false result is logged and returned.
            if (!CoreEngine.EndMonitor(deviceHandle))
            {
                Log.Error("");
                return false;
            }
            return true;
        }

        /// <summary>
        /// IPアドレスを変更する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="ipAddress">IPアドレス</param>
        /// <returns></returns>
        bool IEngine.ChangeIPAddress(uint handle, string ipAddress)
        {
            Log.InfoFormat("Handle={0}, IPAddress={1}", handle, ipAddress);

            // The address is passed as a string without parsing, so checking its format is left to
            // the engine. On failure both the handle and the address are written again at error
            // level so the rejected value appears next to the error.
            if (!CoreEngine.ChangeIpAddress(handle, ipAddress))
            {
                Log.ErrorFormat("Handle={0}, IPAddress={1}", handle, ipAddress);
                return false;
            }
            return true;
        }

        /// <summary>
        /// モデル変更
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="deviceModel">機種</param>
        /// <returns></returns>
        bool IEngine.ChangeModel(uint handle, DeviceModel deviceModel)
        {
            Log.InfoFormat("Handle={0}, DeviceModel={1}", handle, deviceModel);

            // The model enum is converted with TypeConverter.ToEngine, while both log lines show
            // the unconverted application value.
            if (!CoreEngine.ChangeModel(handle, TypeConverter.ToEngine(deviceModel)))
            {
                Log.ErrorFormat("Handle={0}, DeviceModel={1}", handle, deviceModel);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 引数で指定されたデバイスをポーリングする（デバイスに対して問い合わせリクエストを発する）
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <returns></returns>
        bool IEngine.ExecutePolling(uint handle)
        {
            // Only failures are logged; a successful poll leaves no entry. The data returned by
            // the device is not passed back here. The bridge reports device updates through the
            // update and DeviceFirstPolling events raised in CoreEngine_Callback.
            if (!CoreEngine.ExecutePolling(handle))
            {
                Log.Error($"Handle={handle}");
                return false;
            }
            return true;
        }

        #endregion

        #region PB関連

        /// <summary>
        /// ポートブロックに搭載されているレシーバのリストを設定
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="receiverBlueprints">レシーバリスト</param>
        bool IEngine.SetReceiverToPB(uint handle, IEnumerable<IDeviceBlueprint> receiverBlueprints)
        {
            // A null sequence throws before any engine state is touched. An empty sequence is
            // allowed and ends up as an empty receiver list sent to the engine.
            if (receiverBlueprints == null) throw new ArgumentNullException(nameof(receiverBlueprints));

            var receiverInfos = new List<MountedReceiverInfo>();

            // i counts every blueprint, enabled or not, so each MountedReceiverInfo.Index is the
            // blueprint's position in the input. For example, blueprints [enabled, disabled,
            // enabled] produce two entries with Index 0 and Index 2 and no entry for index 1.
            int i = 0;
            foreach (var deviceInfo in receiverBlueprints)
            {
                // Disabled blueprints are skipped entirely, so their model and address are never
                // checked and may be Unknown or null.
                if (deviceInfo.IsEnabled)
                {
                    // One enabled blueprint with an Unknown model or no IP address ends the whole
                    // call with false before anything reaches the engine. Entries built so far are
                    // discarded, and this early exit writes no log entry.
                    if (deviceInfo.DeviceModel == DeviceModel.Unknown || deviceInfo.IPAddress == null) return false;
                    // The address is turned into a string here because the MountedReceiverInfo
                    // overload carries addresses as text.
                    receiverInfos.Add(new MountedReceiverInfo
                    {
                        Index = i,
                        IPAddress = deviceInfo.IPAddress.ToString(),
                        DeviceModel = deviceInfo.DeviceModel
                    });
                }
                // The increment sits outside the enabled check so the index advances for disabled
                // entries too, keeping indices aligned with input positions.
                i++;
            }

            // Both overloads are explicit interface implementations, so the call has to go through
            // an IEngine cast. It runs the MountedReceiverInfo overload, which repeats the model
            // and address checks and builds the engine list.
            if (!((IEngine)this).SetReceiverToPB(handle, receiverInfos))
            {
                // When the engine call fails, the inner overload has already logged it, so that
                // case produces two error entries. A validation failure inside the inner overload
                // produces only this one.
                Log.ErrorFormat("Handle={0}", handle);
                return false;
            }
            return true;
        }

        /// <summary>
        /// ポートブロックに搭載されているレシーバのリストを設定
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="receiverInfos">Receiverの情報List</param>
        bool IEngine.SetReceiverToPB(uint handle, IEnumerable<MountedReceiverInfo> receiverInfos)
        {
            // A null sequence throws, but null items inside it are skipped silently. A sequence
            // holding only nulls therefore sends an empty list to the engine.
            if (receiverInfos == null) throw new ArgumentNullException(nameof(receiverInfos));

            // Entries are collected into the engine's own MountedReceiverList so the engine
            // receives the whole set of receivers in a single call.
            MountedReceiverList originalReceiverInfoList = new MountedReceiverList();
            foreach (var info in receiverInfos)
            {
                if (info != null)
                {
                    // Same rule as the blueprint overload: one entry with an Unknown model or a
                    // null address rejects the whole list with false and no log entry, and nothing
                    // reaches the engine.
                    if (info.DeviceModel == DeviceModel.Unknown || info.IPAddress == null) return false;
                    // Index is passed through as given, not renumbered, so the caller decides
                    // which slot each receiver occupies. Duplicate indices are not detected here.
                    MountedReceiver mountedReceiver = new MountedReceiver(info.Index, TypeConverter.ToEngine(info.DeviceModel), info.IPAddress);
                    originalReceiverInfoList.AddReceiverInfo(mountedReceiver);
                }
            }

            // The complete list goes to the engine in one call, and a false result is logged with
            // the handle.
            if (!CoreEngine.SetReceiverToPB(handle, originalReceiverInfoList))
            {
                Log.ErrorFormat("Handle={0}", handle);
                return false;
            }
            return true;
        }

        /// <summary>
        /// ポートブロックに搭載されているレシーバを取り外す
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="slotIndex">スロットインデックス</param>
        bool IEngine.pb_RemoveReceiverAt(uint handle, int slotIndex)
        {
            // slotIndex is passed as a plain int, not through TypeConverter.ToEngine as channel
            // indices are, so the engine receives the caller's numbering unchanged.
            bool ret = CoreEngine.pb_RemoveReceiverAt(handle, slotIndex);

            if (!ret)
            {
                Log.ErrorFormat($"Handle={handle}, Slot={slotIndex}");
            }

            return ret;
        }

        /// <summary>
        /// Receiveチャンネルの周波数を指定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="frequencyAsMHz">変更後の周波数 Mhz</param>
        bool IEngine.SetReceiveChannelFrequency(uint handle, int channelIndex, double frequencyAsMHz)
        {
            // The channel index is converted to the engine's channel type, while the frequency
            // goes through unchanged as a double in MHz.
            bool ret = CoreEngine.SetReceiveChannelFrequency(handle, TypeConverter.ToEngine(channelIndex),
                frequencyAsMHz);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        #endregion

        #region Device関連

        /// <summary>
        /// デバイスの通信で使用するタイムアウトとリトライ回数を変更する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="timeout">タイムアウト[ms]</param>
        /// <param name="retry">リトライ回数</param>
        bool IEngine.device_SetConnectionConfig(uint handle, int timeout, int retry)
        {
            // The timeout in milliseconds and the retry count are forwarded unchanged and the
            // result is not logged. device_ClearConnectionConfig below undoes this for the same
            // handle.
            return CoreEngine.device_SetConnectionConfig(handle, timeout, retry);
        }

        /// <summary>
        /// デバイスの通信で使用するタイムアウトとリトライ回数をデフォルトに戻す
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        bool IEngine.device_ClearConnectionConfig(uint handle)
        {
            // Restores the engine's default timeout and retry for the handle; like the setter, it
            // writes no log entry.
            return CoreEngine.device_ClearConnectionConfig(handle);
        }

        /// <summary>
        /// システムで使用するローカルアドレス（PCのNICのIPアドレス）を設定する
        /// 複数のNICを持つPCの場合に、アプリケーション側から使用するローカルアドレスを設定することができる。
        /// </summary>
        /// <param name="localIPAddress">使用を指定するローカルIPアドレス</param>
        bool IEngine.SetLocalIPAddress(string localIPAddress)
        {
            // The address string is forwarded without parsing, and it is not written to the log on
            // either path.
            bool ret = CoreEngine.SetLocalIPAddress(localIPAddress);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        #endregion

        #region Configファイル関連

        /// <summary>
        /// 引数で指定するコンフィグファイルから指定のタグの値をintで読み込む
        /// </summary>
        /// <param name="configFileName">コンフィグファイル名</param>
        /// <param name="tagName">タグ名</param>
        /// <param name="outValue">算出した値の出力</param>
        bool IEngine.FindDeviceConfigValueAsInt(string configFileName, string tagName, ref int outValue)
        {
            // outValue is passed by ref, so on success it holds the value read by the engine. On
            // failure the method returns false after logging the file and tag, and callers should
            // check the return before using outValue.
            bool ret = CoreEngine.FindDeviceConfigValueAsInt(configFileName, tagName, ref outValue);
            if (!ret)
            {
                Log.ErrorFormat("ConfigFileName={0}, TagName={1}", configFileName, tagName);
            }
            return ret;
        }

        /// <summary>
        /// 引数で指定するコンフィグファイルから指定のタグの値をint配列で読み込む。
        /// </summary>
        /// <param name="configFileName">コンフィグファイル名</param>
        /// <param name="tagName">タグ名</param>
        int[] IEngine.FindDeviceConfigValueAsIntArrray(string configFileName, string tagName)
        {
            // Null is the failure signal: it is logged with file and tag and still returned. An
            // empty array is a valid result and is returned without logging, so callers must tell
            // null apart from empty.
            int[] ret = CoreEngine.FindDeviceConfigValueAsIntArrray(configFileName, tagName);
            if (ret == null)
            {
                Log.ErrorFormat("ConfigFileName={0}, TagName={1}", configFileName, tagName);
            }
            return ret;
        }

        /// <summary>
        /// 引数で指定するコンフィグファイルから指定のタグの値をstringで読み込む。
        /// </summary>
        /// <param name="configFileName">コンフィグファイル名</param>
        /// <param name="tagName">タグ名</param>
        string IEngine.FindDeviceConfigValueAsString(string configFileName, string tagName)
        {
            // The same null-means-failure rule as the int-array lookup applies: any non-null
            // string is returned without logging.
            string ret = CoreEngine.FindDeviceConfigValueAsString(configFileName, tagName);
            if (ret == null)
            {
                Log.ErrorFormat("ConfigFileName={0}, TagName={1}", configFileName, tagName);
            }
            return ret;
        }

        /// <summary>
        /// 引数で指定するコンフィグファイルから指定のタグのstring配列として読み込む。
        /// </summary>
        /// <param name="configFileName">コンフィグファイル名</param>
        /// <param name="tagName">タグ名</param>
        string[] IEngine.FindDeviceConfigValueAsStringArray(string configFileName, string tagName)
        {
            // Same rule again: a null array is logged and returned, and any non-null array, empty
            // or not, passes through unlogged.
            string[] ret = CoreEngine.FindDeviceConfigValueAsStringArray(configFileName, tagName);
            if (ret == null)
            {
                Log.ErrorFormat("ConfigFileName={0}, TagName={1}", configFileName, tagName);
            }
            return ret;
        }

        #endregion

        #region DWR関連

        /// <summary>
        /// セキュアキーのステータスを取得
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネル</param>
        SecureKeyStatusInfo? IEngine.dwr_get_SECURE_KEY_STATUS(uint handle, int channelIndex)
        {
            // The engine reports failure as null. The bridge logs it and returns a null
            // SecureKeyStatusInfo? rather than a default struct, so callers can tell failure apart
            // from a real status.
            var stat = CoreEngine.dwr_get_SECURE_KEY_STATUS(handle, TypeConverter.ToEngine(channelIndex));
            if (stat == null)
            {
                Log.ErrorFormat("Handle={0}, Channel={1}", handle, channelIndex);
                return null;
            }
            // TypeConverter.FromEngine maps the engine's status object onto the application's
            // value type.
            return TypeConverter.FromEngine(stat);
        }

        /// <summary>
        /// ペアリングリストを取得
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネル</param>
        string[] IEngine.dwr_get_PAIRING_LIST(uint handle, int channelIndex)
        {
            // Unlike the neighbouring getters, a null result is passed back without any log entry.
            return CoreEngine.dwr_get_PAIRING_LIST(handle, TypeConverter.ToEngine(channelIndex));
        }

        /// <summary>
        /// DWTの無線情報を取得
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネル</param>
        /// <returns>
        /// 失敗した場合・・・null
        /// 成功した場合・・・DWTの無線情報
        /// </returns>
        DwtInformation IEngine.dwr_get_DWT_INFORMATION(uint handle, int channelIndex)
        {
            // The return type is the ModelInterfaces DwtInformation selected by the alias at the
            // top of the file. A null engine result is logged and returned as null.
            var rfInfoStat = CoreEngine.dwr_get_DWT_INFORMATION(handle, TypeConverter.ToEngine(channelIndex));
            if (rfInfoStat == null)
            {
                Log.ErrorFormat("Handle={0}, Channel={1}", handle, channelIndex);
                return null;
            }
            // FromEngine converts the engine's radio information into that application type.
            return TypeConverter.FromEngine(rfInfoStat);
        }

        /// <summary>
        /// 送信機へ転送するGain周波数CH情報の無線状態を取得
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネル</param>
        GpChToTXStatusInfo? IEngine.dwr_get_GP_CH_TO_TX_STATUS(uint handle, int channelIndex)
        {
            // Same shape as the secure-key getter: null is logged with handle and channel, and any
            // other result is converted with FromEngine.
            var stat = CoreEngine.dwr_get_GP_CH_TO_TX_STATUS(handle, TypeConverter.ToEngine(channelIndex));
            if (stat == null)
            {
                Log.ErrorFormat("Handle={0}, Channel={1}", handle, channelIndex);
                return null;
            }
            return TypeConverter.FromEngine(stat);
        }

        /// <summary>
        /// 送信機へ転送するCodecMode情報の無線状態を取得
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネル</param>
        CodecModeToTXStatusInfo? IEngine.dwr_get_CODEC_MODE_TO_TX_STATUS(uint handle, int channelIndex)
        {
            // This getter returns null on failure without writing an error entry, unlike the GP_CH
            // and secure-key status getters.
            var stat = CoreEngine.dwr_get_CODEC_MODE_TO_TX_STATUS(handle, TypeConverter.ToEngine(channelIndex));
            if (stat == null) return null;
            return TypeConverter.FromEngine(stat);
        }

        /// <summary>
        /// デバイスの設定値をDWL2ファイルから読み込む。
        /// </summary>
        /// <param name="filePath">DWL2ファイルパス</param>
        /// <returns>
        /// 失敗した場合・・・null
        /// 成功した場合・・・DWL2misc
        /// </returns>
        object IEngine.LoadFromDWL2File(string filePath)
        {
            // The engine's object is returned as is; SaveAsDWL2File accepts it back only if it is
            // a DWL2MiscData.
            return CoreEngine.LoadFromDWL2File(filePath);
        }

        /// <summary>
        /// デバイスの設定値をDWL2ファイルに書き込む。
        /// </summary>
        /// <param name="filePath">DWL2ファイルパス</param>
        /// <returns>
        /// 失敗した場合・・・false
        /// 成功した場合・・・true
        /// </returns>
        /// <exception cref="ArgumentException">渡された引数が不正な場合</exception>
        bool IEngine.SaveAsDWL2File(object miscData, string filePath)
        {
            // The type check runs first and also rejects null, because 'is' is false for null.
            // Either case throws ArgumentException naming miscData instead of returning false.
            if (!(miscData is DWL2MiscData)) throw new ArgumentException("Invalid misc data", nameof(miscData));

            // The 'as' cast cannot give null here because the check above has already passed.
            return CoreEngine.SaveAsDWL2File(miscData as DWL2MiscData, filePath);
        }

        /// <summary>
        /// DWL2ファイルからDWL2misc取得する。
        /// </summary>
        /// <param name="filePath">DWL2ファイルパス</param>
        /// <returns>
        /// 失敗した場合・・・nullが返る
        /// 成功した場合・・・DWL2miscインスタンス
        /// </returns>
        object IEngine.GetDWLVersionFromFile(string filePath)
        {
            // Returns the engine's result without logging; a null result means failure.
            return CoreEngine.GetDWLVersionFromFile(filePath);
        }

        /// <summary>
        /// DWL2ファイルに未確認Tx機種が存在するかどうかを確認
        /// </summary>
        /// <param name="dwl2FilePath">DWL2ファイルパス</param>
        bool IEngine.CheckUnknownTransmitterTypesExist(string dwl2FilePath)
        {
            // The engine's boolean is returned directly. At this layer a false result does not
            // separate "no unknown transmitter types" from a failure to read the file.
            return CoreEngine.CheckUnknownTransmitterTypesExist(dwl2FilePath);
        }

        /// <summary>
        /// Dante Wireless Receiverの設定値をSDWRファイルから読み込む。
        /// </summary>
        /// <param name="sdwrFilePath">SDWRファイルパス</param>
        /// <returns>
        /// 失敗した場合・・・nullが返る
        /// 成功した場合・・・SDWRインスタンス
        /// </returns>
        object IEngine.LoadSingleDWRSetting(string sdwrFilePath)
        {
            // A null engine result is logged with the file path and then still returned, so
            // callers check for null.
            var settingDWR = CoreEngine.LoadSingleDWRSetting(sdwrFilePath);
            if (settingDWR == null)
            {
                Log.ErrorFormat("File={0}", sdwrFilePath);
            }
            return settingDWR;
        }

        /// <summary>
        /// デバイスの設定値をSDWRファイルへ保存
        /// </summary>
        /// <param name="sdwrFilePath">SDWRファイルパス</param>
        /// <returns>
        /// 失敗した場合・・・false
        /// 成功した場合・・・true
        /// </returns>
        bool IEngine.SaveSingleDWRSetting(string sdwrFilePath, object settingDWR)
        {
            // settingDWR is cast with 'as', so an object that is not an SDWR reaches the engine as
            // null instead of throwing. SaveAsDWL2File, by contrast, rejects wrong types with
            // ArgumentException.
            var ret = CoreEngine.SaveSingleDWRSetting(sdwrFilePath, settingDWR as SDWR);
            if (!ret)
            {
                Log.ErrorFormat("File={0}", sdwrFilePath);
            }
            return ret;
        }

        /// <summary>
        /// デバイスの設定値をSDWTファイルから読み込む。
        /// </summary>
        /// <param name="sdwtFilePath">SDWTファイルパス</param>
        /// <returns>
        /// 失敗した場合・・・nullが返る
        /// 成功した場合・・・SDWTインスタンス
        /// </returns>
        object IEngine.LoadSingleDWTSetting(string sdwtFilePath)
        {
            // Same pattern as the SDWR loader: null is logged with the path and returned.
            var settingDWT = CoreEngine.LoadSingleDWTSetting(sdwtFilePath);
            if (settingDWT == null)
            {
                Log.ErrorFormat("File={0}", sdwtFilePath);
            }
            return settingDWT;
        }

        /// <summary>
        /// デバイスの設定値をSDWTファイルへ保存
        /// </summary>
        /// <param name="sdwtFilePath">SDWTファイルパス</param>
        bool IEngine.SaveSingleDWTSetting(string sdwtFilePath, object settingDWT)
        {
            // As with SDWR, a non-SDWT argument becomes null through the 'as' cast rather than
            // raising an exception, and a false result is logged with the path.
            var ret = CoreEngine.SaveSingleDWTSetting(sdwtFilePath, settingDWT as SDWT);
            if (!ret)
            {
                Log.ErrorFormat("File={0}", sdwtFilePath);
            }
            return ret;
        }

        /// <summary>
        /// デバイスの設定値をSPBファイルから読み込む。
        /// </summary>
        /// <param name="spbFilePath">SPBファイルパス</param>
        object IEngine.LoadSinglePBSetting(string spbFilePath)
        {
            // Null from the engine is logged with the SPB path and returned unchanged.
            var settingPB = CoreEngine.LoadSinglePBSetting(spbFilePath);
            if (settingPB == null)
            {
                Log.ErrorFormat("File={0}", spbFilePath);
            }
            return settingPB;
        }

        /// <summary>
        /// デバイスの設定値をSPBファイルへ保存
        /// </summary>
        /// <param name="spbFilePath">SPBファイルパス</param>
        bool IEngine.SaveSinglePBSetting(string spbFilePath, object settingPB)
        {
            // The 'as' cast again turns a wrong-typed setting into null before the engine call.
            // Failure is logged with the path.
            var ret = CoreEngine.SaveSinglePBSetting(spbFilePath, settingPB as SPB);
            if (!ret)
            {
                Log.ErrorFormat("File={0}", spbFilePath);
            }
            return ret;
        }

        /// <summary>
        /// メッセージログファイル出力に必要な初期化処理を行なう。
        /// </summary>
        /// <param name="parentFolder">メッセージログ保存出力先フォルダパス(ルートフォルダ)</param>
        /// <param name="messageLogOutputFolder">メッセージログ保存出力先フォルダパス</param>
        /// <param name="messageLogFileName">メッセージログファイル名</param>
        bool IEngine.InitializeMessageLog(string parentFolder, string messageLogOutputFolder, string messageLogFileName)
        {
            // Only the output folder and file name go to the engine. parentFolder is kept by the
            // bridge alone, as the root under which AddMessageLog later creates date folders.
            bool ret = CoreEngine.InitializeMessageLog(messageLogOutputFolder, messageLogFileName);
            // The fields below are set only on success, so a failed initialization leaves any
            // earlier parent folder, output folder and date in place.
            if (ret)
            {
                MessageLogParentFolder = parentFolder;
                CurrentMessageLogOutputFolder = messageLogOutputFolder;
                // Today's date, with the time stripped, marks the current folder. The first
                // message stamped on a later calendar day triggers a rollover in AddMessageLog.
                DateOfMessageLogFolder = DateTime.Now.Date;
                return ret;
            }
            Log.ErrorFormat("messageLogOutputFolder={0}, MessageLogFileName={1}", messageLogOutputFolder, messageLogFileName);
            return ret;
        }

        /// <summary>
        /// メッセージログ情報を追加する。
        /// </summary>
        /// <param name="logTime">メッセージログ日時</param>
        /// <param name="deviceName">機器名</param>
        /// <param name="channel">チャンネル</param>
        /// <param name="messages">メッセージ</param>
        bool IEngine.AddMessageLog(DateTime logTime, string deviceName, string channel, string[] messages)
        {
            // All three arguments are checked before any folder work, so a rejected call never
            // switches the output folder. An empty channel is allowed and replaced further down.
            if (deviceName == null)  throw new ArgumentNullException(nameof(deviceName));
            if (channel == null) throw new ArgumentNullException(nameof(channel));
            if (messages == null) throw new ArgumentNullException(nameof(messages));

            // 出力フォルダの日付と記録日が違う場合は、出力フォルダを切替える
            if (DateOfMessageLogFolder.Date < logTime.Date)
            {
                // 新しい日付のフォルダを作る
                var newDateFolderName = logTime.ToString("yyyyMMdd");
                // Rollover happens only when logTime falls on a strictly later calendar day than
                // the stored folder date; a message dated earlier goes into the current folder.
                // The folder name is the log date in yyyyMMdd form, and the path returned by
                // CreateNewDirectoryWithSuffix, not the requested name, is what gets used. Before
                // a successful InitializeMessageLog the stored date is DateTime.MinValue and the
                // parent folder is null, so the first message enters this branch.
                var newDateFolderPath =
                    DirectoryUtility.CreateNewDirectoryWithSuffix(MessageLogParentFolder, newDateFolderName);
                // A null or empty path means no folder was made. The stored date stays as it was,
                // so the next message on the new day tries the creation again, and this message
                // goes to the old folder.
                if (!string.IsNullOrEmpty(newDateFolderPath))
                {
                    // 作りなおしたフォルダに切替える
                    if (!CoreEngine.ChangeMessageLogOutputFolder(newDateFolderPath))
                    {
                        // When the engine refuses the switch, the date also stays unchanged, so
                        // each later message repeats the rollover and calls
                        // CreateNewDirectoryWithSuffix again.
                        Log.ErrorFormat("Output folder change failed. New Output Folder={0}", newDateFolderPath);
                    }
                    else
                    {
                        // 成功したら切替え後のパス、日付を保存しておく。
                        CurrentMessageLogOutputFolder = newDateFolderPath;
                        // Path and date are updated together only after the engine accepts the
                        // folder, which keeps CurrentMessageLogOutputFolder in step with where the
                        // engine writes. Example: with the folder date on day N, a message stamped
                        // day N+1 at any hour switches folders, and later day N+1 messages skip
                        // the rollover.
                        DateOfMessageLogFolder = logTime.Date;
                    }
                }
            }


            // The channel depends on the device name. For a name equal to "WirelessStudio"
            // (ordinal, case-sensitive) the channel is always empty. Otherwise an empty channel
            // becomes "---" and any other value is kept. For example, device "Rx1" with channel ""
            // gives "---", while device "WirelessStudio" with channel "3" gives an empty channel.
            var item = new GalsaVo.MessageLogItem
            {
                LogTime = logTime,
                DeviceName = deviceName,

                #region ●ログチャンネル

                Channel = deviceName.Equals("WirelessStudio")
                    ? string.Empty
                    : string.IsNullOrEmpty(channel)
                        ? "---"
                        : channel

                #endregion
            };

            // Messages are added in array order. An empty array gives an item with no messages,
            // which is still sent to the engine.
            foreach (var s in messages)
            {
                item.AddMessage(s);
            }

            // The item is sent only after the folder decision, so it lands in whichever folder is
            // current at this point.
            bool ret = CoreEngine.AddMessageLog(item);
            
            if (!ret)
            {
                // The failure entry holds time, device and the caller's original channel argument,
                // not the substituted value, and leaves out the message texts.
                Log.ErrorFormat("LogTime={0}, DeviceName={1}, Channel={2}", logTime, deviceName, channel);
            }
            return ret;
        }

        /// <summary>
        /// Root folder from the last successful InitializeMessageLog, and null until then. Rollover
        /// creates each date folder directly beneath it.
        /// </summary>
        private string MessageLogParentFolder { get; set; }
        /// <summary>
        /// Calendar date of the folder the engine currently writes to. It is default(DateTime)
        /// until InitializeMessageLog succeeds, so before then any log time counts as a later day.
        /// </summary>
        private DateTime DateOfMessageLogFolder { get; set; }


        #endregion

        #region SRD操作

        /// <summary>
        /// DWRからの情報取得を開始
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        bool IEngine.gr_StartDWRStatusRecorder()
        {
            // A pass-through that logs only failure. The bridge keeps no recorder flag, so
            // starting twice, or stopping without a start, is judged by the engine.
            bool ret = CoreEngine.gr_StartDWRStatusRecorder();
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// DWRからの情報取得を終了
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        bool IEngine.gr_StopDWRStatusRecorder()
        {
            // Counterpart of gr_StartDWRStatusRecorder, with the same failure-only logging.
            bool ret = CoreEngine.gr_StopDWRStatusRecorder();
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// DWRの状態ログを取得する。
        /// </summary>
        /// <param name="deviceHandle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="clear"></param>
        object IEngine.gr_GetDWRStatusLog(uint deviceHandle, int channelIndex, bool clear)
        {
            // clear is passed straight to the engine. The returned object is neither checked nor
            // logged, unlike the time-range overload below.
            return CoreEngine.gr_GetDWRStatusLog(deviceHandle, TypeConverter.ToEngine(channelIndex), clear);
        }

        /// <summary>
        /// DWR状態ログを取得する。
        /// </summary>
        /// <param name="deviceHandle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="timeFrom">取得対象とする時刻範囲の開始</param>
        /// <param name="durationSec">時刻範囲の期間(秒単位)</param>
        object IEngine.gr_GetDWRStatusLog(uint deviceHandle, int channelIndex, DateTime timeFrom, uint durationSec)
        {
            // This overload selects a time window that starts at timeFrom and lasts durationSec
            // seconds. For example, durationSec 60 asks for one minute from timeFrom. A null
            // result is logged with all four arguments and still returned.
            var srdFormatData = CoreEngine.gr_GetDWRStatusLog(deviceHandle, TypeConverter.ToEngine(channelIndex), timeFrom, durationSec);
            if (srdFormatData == null)
            {
                Log.ErrorFormat($"Handle = {deviceHandle}, ChannelIndex = {channelIndex}, TimeFrom = {timeFrom}, DurationSec = {durationSec}");
            }
            return srdFormatData;
        }

        /// <summary>
        /// DWRの状態ログ関数 - 取得を途中で中断する
        /// </summary>
        bool IEngine.gr_CancelDWRStatusLog()
        {
            // Cancels a log retrieval in progress inside the engine; a false result is logged
            // without arguments.
            bool ret = CoreEngine.gr_CancelDWRStatusLog();
            if (!ret)
            {
                Log.ErrorFormat("");
            }
            return ret;
        }

        /// <summary>
        /// DWRの状態ログのすべてをクリアする。
        /// </summary>
        /// <returns></returns>
        bool IEngine.gr_ClearDWRStatusLog()
        {
            // The parameterless overload clears the logs for every device and is logged at info
            // level before it runs. The handle overload below clears only one device's logs.
            Log.Info("");
            bool ret = CoreEngine.gr_ClearDWRStatusLog();
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// 指定されたデバイスハンドルに保持しているすべての状態ログをクリアする。
        /// </summary>
        /// <param name="deviceHandle">デバイスハンドル</param>
        bool IEngine.gr_ClearDWRStatusLog(uint deviceHandle)
        {
            // Clears one device's logs; a false result is logged with that handle.
            bool ret = CoreEngine.gr_ClearDWRStatusLog(deviceHandle);
            if (!ret)
            {
                Log.ErrorFormat("Handle = {0}", deviceHandle);
            }
            return ret;
        }

        /// <summary>
        /// アラート情報を追加する。
        /// </summary>
        /// <param name="deviceHandle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="coreAlert">Alert情報</param>
        bool IEngine.gr_AddAlert(uint deviceHandle, int channelIndex,  object coreAlert)
        {
            // A null coreAlert throws. A non-null object of another type passes this check and
            // reaches the engine as a null SRDAlert through the 'as' cast.
            if (coreAlert == null) throw new ArgumentNullException(nameof(coreAlert));

            bool ret = CoreEngine.gr_AddAlert(deviceHandle, TypeConverter.ToEngine(channelIndex), coreAlert as SRDAlert);
            if (!ret)
            {
                Log.ErrorFormat($"Handle = {deviceHandle}, ChannelIndex = {channelIndex}");
            }
            return ret;
        }

        /// <summary>
        /// アラート情報を削除する。
        /// </summary>
        /// <param name="deviceHandle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="index">取り除くアラート情報集合の先頭インデックス</param>
        /// <param name="count">取り除くアラート情報の個数</param>
        bool IEngine.gr_RemoveAlert(uint deviceHandle, int channelIndex, int index, int count)
        {
            // index and count describe a run of alerts starting at index and are forwarded without
            // range checks, so out-of-range values are for the engine to reject. Example: index 2
            // with count 3 names the alerts at positions 2, 3 and 4.
            bool ret = CoreEngine.gr_RemoveAlert(deviceHandle, TypeConverter.ToEngine(channelIndex), index, count);
            if (!ret)
            {
                Log.ErrorFormat($"Handle = {deviceHandle}, ChannelIndex = {channelIndex}");
            }
            return ret;
        }

        /// <summary>
        /// アラート情報を書き換える。
        /// </summary>
        /// <param name="deviceHandle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="alerts">Alert情報</param>
        bool IEngine.gr_SetAlert(uint deviceHandle, int channelIndex, object[] alerts)
        {
            // A null array throws. An empty array becomes an empty list that is still sent to the
            // engine.
            if (alerts == null) throw new ArgumentNullException(nameof(alerts));

            var alertList = new List<SRDAlert>();
            // Conversion is all-or-nothing: the first element that is null or not an SRDAlert
            // makes the method return false without calling the engine and without a log entry.
            // Example: [alert, alert, "x"] returns false and the engine is never called.
            foreach (var item in alerts)
            {
                var castItem = item as SRDAlert;
                if (castItem == null)
                {
                    return false;
                }
                alertList.Add(castItem);
            }

            // The engine receives the fully converted list in one call, and a false result is
            // logged with handle and channel.
            var ret = CoreEngine.gr_SetAlert(deviceHandle, TypeConverter.ToEngine(channelIndex), alertList);
            if (!ret)
            {
                Log.ErrorFormat($"Handle = {deviceHandle}, ChannelIndex = {channelIndex}");
            }
            return ret;
        }

        /// <summary>
        /// マーク情報を登録する。
        /// </summary>
        /// <param name="markAll">全chのマークを書き換えるかどうか</param>
        /// <param name="deviceHandle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="marks">Mark情報</param>
        bool IEngine.gr_SetMark(bool markAll, uint deviceHandle, int channelIndex, object[] marks)
        {
            // Same validation as gr_SetAlert: a null array throws and an empty one is sent as an
            // empty list.
            if (marks == null) throw new ArgumentNullException(nameof(marks));

            var markList = new List<SRDMark>();
            foreach (var item in marks)
            {
                // One null or non-SRDMark element ends the call with false before the engine is
                // called, with no error entry.
                var castItem = item as SRDMark;
                if (castItem == null)
                {
                    return false;
                }
                markList.Add(castItem);
                // Each accepted mark is logged at debug level, so a rejected batch still leaves
                // debug entries for the marks that came before the bad one.
                Log.DebugFormat("No = {0}, Enable = {1}, Time = {2}, Label = {3}", castItem.MarkNo, castItem.EnableFlag, castItem.TimeMark, castItem.Label);
            }
            // markAll is forwarded as given alongside channelIndex; how the engine combines the
            // two is not decided here.
            bool ret = CoreEngine.gr_SetMark(markAll, deviceHandle, TypeConverter.ToEngine(channelIndex), markList);
            if (!ret)
            {
                Log.ErrorFormat($"Handle = {deviceHandle}, ChannelIndex = {channelIndex}");
            }
            return ret;
        }

        /// <summary>
        /// SRDファイルに状態ログ情報を書き込む。
        /// </summary>
        /// <param name="folderPath">保存先フォルダパス</param>
        bool IEngine.gr_SaveAsSRDFile(string folderPath)
        {
            // The SaveSRDFile notifications handled in CoreEngine_Callback are the bridge's only
            // channel for SRD save progress. This method itself reports only the engine's boolean.
            Log.InfoFormat("{0}", folderPath);
            var ret = CoreEngine.gr_SaveAsSRDFile(folderPath);
            if (!ret)
            {
                Log.ErrorFormat("{0}", folderPath);
            }
            return ret;
        }

        /// <summary>
        /// SRD自動保存設定情報を登録する。
        /// </summary>
        /// <param name="setting">SRD自動保存設定情報</param>
        bool IEngine.gr_SetAutoSaveSetting(object setting)
        {
            Log.Info("");
            // The info entry is written before the type check, so a rejected setting still appears
            // in the log. A null setting also fails the 'is' test and throws.
            if (!(setting is SRDSaveSetting))
            {
                throw new ArgumentException($"Setting is not SRDSaveSetting");
            }
            var ret = CoreEngine.gr_SetAutoSaveSetting(setting as SRDSaveSetting);
            if (!ret)
            {
                Log.ErrorFormat("");
            }
            return ret;
        }

        /// <summary>
        /// ユーザーの指示によりSRD自動保存を中止させる。
        /// </summary>
        bool IEngine.gr_SuspendAutoSave()
        {
            Log.Info("");
            // The bridge records no suspended flag, so suspend and resume are separate engine
            // calls whose order the engine alone checks.
            bool ret = CoreEngine.gr_SuspendAutoSave();
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// ユーザーの指示によりSRD自動保存を再開させる
        /// </summary>
        /// <returns></returns>
        bool IEngine.gr_ResumeAutoSave()
        {
            Log.Info("");
            // Mirror of gr_SuspendAutoSave, with the same info entry before the call and error
            // entry on false.
            bool ret = CoreEngine.gr_ResumeAutoSave();
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// SRDファイルから状態ログ情報を読み込む。
        /// </summary>
        /// <param name="filePath">SRDファイルパス</param>
        object IEngine.gr_LoadSRDFile(string filePath)
        {
            Log.InfoFormat("{0}", filePath);
            // The path is logged before loading. A null result is logged again and returned, so
            // callers check for null.
            var srdFormatData = CoreEngine.gr_LoadSRDFile(filePath);
            if (srdFormatData == null)
            {
                Log.ErrorFormat("filePath = {0}", filePath);
            }
            return srdFormatData;
        }

        /// <summary>
        /// SRDファイルへ状態ログ情報を書き出す。
        /// </summary>
        /// <param name="filePath">SRDファイルパス</param>
        /// <param name="outputData">状態ログ情報</param>
        bool IEngine.gr_SaveSRDFile(string filePath, object outputData)
        {
            Log.InfoFormat("{0}", filePath);
            // A wrong type or null throws ArgumentException, whose message, unlike the one in
            // SaveAsDWL2File, names no parameter.
            if (!(outputData is SRDFormatData))
            {
                throw new ArgumentException("Data is not SRDFormatData");
            }

            var ret = CoreEngine.gr_SaveSRDFile(filePath, outputData as SRDFormatData);
            if (!ret)
            {
                Log.ErrorFormat("{0}", filePath);
            }
            return ret;
        }

        #endregion

        #region DWR

        /// <summary>
        /// Destinationを設定する
        /// </summary>
        /// <param name="destination">宛先</param>
        bool IEngine.dwr_DESTINATION(uint handle, DestinationCode destination)
        {
            // The destination is converted with TypeConverter.ToEngine. The error entry on failure
            // carries no arguments, so the info entry above is where the values appear.
            Log.InfoFormat("Handle = {0}, Destination = {1}", handle, destination);
            var ret = CoreEngine.dwr_DESTINATION(handle, TypeConverter.ToEngine(destination));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }


        /// <summary>
        /// 選局操作
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="bandCode">バンドコード</param>
        /// <param name="ack">送信結果 (True:送信成功 False:送信失敗)</param>
        /// <returns>メッセージ送信に失敗した場合はfalse</returns>
        bool IEngine.dwr_BAND_SELECT(uint handle, BandCode bandCode, ref bool ack)
        {
            Log.InfoFormat("Handle = {0}, BandCode = {1}", handle, bandCode);
            // The handle-only overload sends TypeOfChannel.CH_Unspecified as the channel. ack is
            // written by the engine through the ref parameter and reports the send result apart
            // from the return value.
            var ret = CoreEngine.dwr_BAND_SELECT(handle, TypeOfChannel.CH_Unspecified, TypeConverter.ToEngine(bandCode),
                ref ack);
            if (!ret)
            {
                Log.ErrorFormat("Handle = {0}, BandCode = {1}", handle, bandCode);
            }
            return ret;
        }

        /// <summary>
        /// 選局操作
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="bandCode">バンドコード</param>
        /// <param name="ack">送信結果 (True:送信成功 False:送信失敗)</param>
        /// <returns>メッセージ送信に失敗した場合はfalse</returns>
        bool IEngine.dwr_BAND_SELECT(uint handle, int channelIndex, BandCode bandCode, ref bool ack)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, BandCode = {bandCode}");
            // Same as the handle-only overload except the caller's channel index is converted and
            // sent in place of CH_Unspecified.
            var ret = CoreEngine.dwr_BAND_SELECT(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(bandCode),
                ref ack);
            if (!ret)
            {
                Log.ErrorFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, BandCode = {bandCode}");
            }
            return ret;
        }

        /// <summary>
        /// アンテナアッテネータ設定操作
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="antAttA">ANT A のアッテネータ</param>
        /// <param name="antAttB">ANT B のアッテネータ</param>
        bool IEngine.dwr_ANT_ATT(uint handle, AntAtt antAttA, AntAtt antAttB)
        {
            Log.InfoFormat("Handle = {0}, AntAttA = {1}, AntAttB = {2}", handle, antAttA, antAttB);
            // The A and B attenuators are converted separately and sent in one call. The result is
            // returned without an error entry, unlike dwr_ANT_ATT_V2.
            return CoreEngine.dwr_ANT_ATT(handle, TypeConverter.ToEngine(antAttA), TypeConverter.ToEngine(antAttB));
        }

        /// <summary>
        /// アンテナDC出力設定操作
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="antDCOut">アンテナ直流出力状態</param>
        bool IEngine.dwr_ANT_DC_OUTPUT(uint handle, AntDCOut antDCOut)
        {
            Log.InfoFormat("Handle = {0}, AntDCOut = {1}", handle, antDCOut);
            // A single converted enum is sent; failure shows only in the return value.
            return CoreEngine.dwr_ANT_DC_OUTPUT(handle, TypeConverter.ToEngine(antDCOut));
        }

        /// <summary>
        /// ワードクロック・ソースの設定操作
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="wordSync">ワードクロック・ソース</param>
        bool IEngine.dwr_WORD_SYNC_SOURCE(uint handle, WordSync wordSync)
        {
            Log.InfoFormat("Handle = {0}, WordSync = {1}", handle, wordSync);
            // Same pass-through shape: the word-sync source is converted and failures are not
            // logged.
            return CoreEngine.dwr_WORD_SYNC_SOURCE(handle, TypeConverter.ToEngine(wordSync));
        }

        /// <summary>
        /// 名称を設定する。
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="receiverName">ReceiverName</param>
        bool IEngine.dwr_RECEIVER_NAME(uint handle, string receiverName)
        {
            Log.InfoFormat("Handle = {0}, ReceiverName = {1}", handle, receiverName);
            // The name string is logged and forwarded as given, with no length or character check
            // in the bridge.
            return CoreEngine.dwr_RECEIVER_NAME(handle, receiverName);
        }

        /// <summary>
        /// モニタ遅延オン／オフ操作
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="on">モニタ遅延オン／オフ状態</param>
        bool IEngine.dwr_DELAY_ADJUST(uint handle, bool on)
        {
            Log.InfoFormat("Handle = {0}, DelayAdjust = {1}", handle, on);
            // The flag is sent directly with no conversion, and the result is returned unlogged.
            return CoreEngine.dwr_DELAY_ADJUST(handle, on);
        }

        /// <summary>
        /// アラーム設定操作, アラーム検出条件設定
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="alertFunctionSetting">アラーム検出条件</param>
        bool IEngine.dwr_ALERT_FUNCTION_SETTING(uint handle, AlertFunctionSetting alertFunctionSetting)
        {
            // All eight alert conditions are written into the info entry in a fixed order before
            // the whole setting is converted in one step. A field added to AlertFunctionSetting
            // does not appear in this log line unless it is added here too.
            Log.InfoFormat("Handle = {0}, AlertFunction = [{1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}]", handle, alertFunctionSetting.RFLow, alertFunctionSetting.RFOver, alertFunctionSetting.QLLow, alertFunctionSetting.AFPeak, alertFunctionSetting.TransmitterBatteryLow, alertFunctionSetting.EncryptionUnmatch, alertFunctionSetting.ExternalWordSync, alertFunctionSetting.CodecModeUnmatch);
            return CoreEngine.dwr_ALERT_FUNCTION_SETTING(handle, TypeConverter.ToEngine(alertFunctionSetting));
        }

        /// <summary>
        /// BAND/BLOCK一括変更
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="bandBlock">BAND/BLOCK一括変更の値</param>
        /// <param name="ack">送信結果 (True:送信成功 False:送信失敗)</param>
        bool IEngine.dwr_BAND_BLOCK_SELECT(uint handle, BandBlockCode bandBlock, ref bool ack)
        {
            Log.InfoFormat($"Handle = {handle}, BandBlockCode = {bandBlock}");

            // One BandBlockCode carries both band and block, so both change in a single message.
            // ack reports the send result as in dwr_BAND_SELECT.
            var ret = CoreEngine.dwr_BAND_BLOCK_SELECT(handle, TypeConverter.ToEngine(bandBlock), ref ack);
            if (!ret)
            {
                Log.ErrorFormat($"Handle = {handle}, BandBlock = {bandBlock}");
            }
            return ret;
        }

        /// <summary>
        /// QL感度調整操作
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="qlSensitivity">QL検出感度の値</param>
        /// <returns>メッセージ送信に失敗した場合はfalse</returns>
        bool IEngine.dwr_QL_SENSITIVITY(uint handle, QLSensitivity qlSensitivity)
        {
            Log.InfoFormat("Handle = {0}, QLSensitivity = {1}", handle, qlSensitivity);
            // The sensitivity enum is converted and sent, and the result is returned without an
            // error entry.
            return CoreEngine.dwr_QL_SENSITIVITY(handle, TypeConverter.ToEngine(qlSensitivity));
        }

        /// <summary>
        /// DanteIDを設定する。
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="danteID">DanteIDに設定する値</param>
        bool IEngine.dwr_DANTE_ID(uint handle, string danteID)
        {
            Log.InfoFormat("handle = {0}, value = {1}", handle, danteID);
            // The ID string is logged and forwarded as given, with no length or character check
            // here; a false result adds an error entry.
            bool ret = CoreEngine.dwr_DANTE_ID(handle, danteID);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// アンテナアッテネータ設定操作 V2
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="branchAValue">Branch1出力設定</param>
        /// <param name="branchBValue">Branch2出力設定</param>
        /// <param name="branchCValue">Branch3出力設定</param>
        /// <param name="branchDValue">Branch4出力設定</param>
        bool IEngine.dwr_ANT_ATT_V2(uint handle, byte branchAValue, byte branchBValue, byte branchCValue, byte branchDValue)
        {
            Log.InfoFormat("handle = {0}, a = {1}, b = {2}, c = {3}, d = {4}", handle, branchAValue, branchBValue, branchCValue, branchDValue);
            // Unlike dwr_ANT_ATT, the four branch values are raw bytes with no enum conversion, so
            // the exact byte passed for each branch is what the engine receives.
            bool ret = CoreEngine.dwr_ANT_ATT_V2(handle, branchAValue, branchBValue, branchCValue, branchDValue);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// ダイバーシティの制御方法を選択する。
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="diversitySetting">ダイバーシティの制御方法</param>
        /// <param name="ack">送信結果</param>
        bool IEngine.dwr_DIVERSITY_SETTING(uint handle, DiversitySetting diversitySetting, ref bool ack)
        {
            Log.InfoFormat("handle = {0}, value = {1}", handle, diversitySetting);
            // The diversity enum is converted before sending. ack comes back through the ref
            // parameter as in the band-select calls.
            bool ret = CoreEngine.dwr_DIVERSITY_SETTING(handle, TypeConverter.ToEngine(diversitySetting), ref ack);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// モニタリング出力を設定する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="monitoringMode">モニタリング出力の値</param>
        bool IEngine.dwr_MONITORING_MODE(uint handle, MonitoringMode monitoringMode)
        {
            Log.InfoFormat("handle = {0}, value = {1}", handle, monitoringMode);
            // Monitoring mode, sub-out, output swap and setting lock below all share one shape:
            // log handle and value, convert the enum, call the engine, and log an error entry on
            // false.
            bool ret = CoreEngine.dwr_MONITORING_MODE(handle, TypeConverter.ToEngine(monitoringMode));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>   
        /// Sub出力を設定する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="suboutSelect">Suboutの設定値</param>
        bool IEngine.dwr_SUBOUT_SELECT(uint handle, SuboutSelect suboutSelect)
        {
            Log.InfoFormat("handle = {0}, value = {1}", handle, suboutSelect);
            // Sub-out selection follows the shared convert-and-log pattern described for
            // monitoring mode.
            bool ret = CoreEngine.dwr_SUBOUT_SELECT(handle, TypeConverter.ToEngine(suboutSelect));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// 出力のスワップを行う。
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="outputSwap">出力スワップの有効／無効</param>
        bool IEngine.dwr_OUTPUT_SWAP(uint handle, OutputSwap outputSwap)
        {
            Log.InfoFormat("handle = {0}, value = {1}", handle, outputSwap);
            // Output swap uses the same pattern; the enum holds the enabled or disabled state.
            bool ret = CoreEngine.dwr_OUTPUT_SWAP(handle, TypeConverter.ToEngine(outputSwap));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// 設定ロックの操作
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="rxSettingLock">設定ロックの値</param>
        bool IEngine.dwr_RX_SETTING_LOCK(uint handle, RXSettingLock rxSettingLock)
        {
            Log.InfoFormat("handle = {0}, value = {1}", handle, rxSettingLock);
            // Setting lock follows the same pattern as the three calls above.
            bool ret = CoreEngine.dwr_RX_SETTING_LOCK(handle, TypeConverter.ToEngine(rxSettingLock));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// Gain周波数CH情報の設定を操作する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="band">バンドコード</param>
        /// <param name="gp">GP番号</param>
        /// <param name="ch">CH番号</param>
        /// <param name="ack">送信結果 (True:送信成功 False:送信失敗)</param>
        bool IEngine.dwr_GP_CH(uint handle, int channelIndex, BandCode band, byte gp, ushort ch, ref bool ack)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, Band = {band}, GP = {gp}, CH = {ch}");
            // The band goes through TypeConverter.ToEngine, while gp and ch are raw numbers. This
            // sets the values only; dwr_SEND_GP_CH_TO_TX is the call that sends them to the
            // transmitter.
            bool ret = CoreEngine.dwr_GP_CH(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(band), gp, ch,
                ref ack);
            if (!ret)
            {
                Log.ErrorFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, Band = {band}, GP = {gp}, CH = {ch}");
            }
            return ret;
        }

        /// <summary>
        /// 暗号化モードの解除/設定
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="encryptionMode">暗号化モードの解除/設定</param>
        bool IEngine.dwr_ENCRYPTION(uint handle, int channelIndex, EncryptionMode encryptionMode)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, EncryptionMode = {encryptionMode}");
            // The channel index and the mode are both converted, and the result is returned
            // without an error entry.
            return CoreEngine.dwr_ENCRYPTION(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(encryptionMode));
        }

        /// <summary>
        /// 暗号化モードのパスワードを設定する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="password">パスワード</param>
        bool IEngine.dwr_PASSWORD(uint handle, int channelIndex, string password)
        {
            // Only handle and channel are logged, so the password does not appear in the log line.
            // Its length and content are not checked here.
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}");
            return CoreEngine.dwr_PASSWORD(handle, TypeConverter.ToEngine(channelIndex), password);
        }

        /// <summary>
        /// セキュアキーを設定する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="secureKey">セキュアキー</param>
        bool IEngine.dwr_SECURE_KEY(uint handle, int channelIndex, byte[] secureKey)
        {
            // The key bytes are not logged, and the array is forwarded to the engine as given.
            Log.InfoFormat("Handle={0} ChannelIndex={1}", handle, channelIndex);
            bool ret = CoreEngine.dwr_SECURE_KEY(handle, TypeConverter.ToEngine(channelIndex),
                secureKey);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// セキュアキーの取り決めで、RFリモート情報を使用
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="cancel">取り消しの場合はtrue</param>
        bool IEngine.dwr_SECURE_KEY_USE_RF_REMOTE(uint handle, int channelIndex, bool cancel)
        {
            Log.InfoFormat("Handle={0} ChannelIndex={1} Cancel={2}", handle, channelIndex, cancel);
            // cancel true asks the engine to withdraw the RF-remote key arrangement instead of
            // starting it. A false result adds an error entry.
            bool ret = CoreEngine.dwr_SECURE_KEY_USE_RF_REMOTE(handle, TypeConverter.ToEngine(channelIndex), cancel);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// AES256 対応セキュアキーの取り決めで、RFリモート情報を使用
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="cancel">取り消しの場合はtrue</param>
        bool IEngine.dwr_SECURE_KEY_USE_RF_REMOTE_AES256(uint handle, int channelIndex, bool cancel)
        {
            Log.InfoFormat("Handle={0} ChannelIndex={1} Cancel={2}", handle, channelIndex, cancel);
            // Same shape as dwr_SECURE_KEY_USE_RF_REMOTE but calls the engine's AES256 variant.
            bool ret = CoreEngine.dwr_SECURE_KEY_USE_RF_REMOTE_AES256(handle, TypeConverter.ToEngine(channelIndex), cancel);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// アナログ出力レベルを設定を操作する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="analogOutputLevel">アナログ出力レベルの値</param>
        bool IEngine.dwr_ANALOG_OUTPUT_LEVEL(uint handle, int channelIndex, AnalogOutputLevel analogOutputLevel)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, AnalogOutputLevel = {analogOutputLevel}");
            // The channel index and the level are both converted, and the result is returned
            // unlogged.
            return CoreEngine.dwr_ANALOG_OUTPUT_LEVEL(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(analogOutputLevel));
        }

        /// <summary>
        /// チャンネルスキャン - クリアスキャン開始
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="repeatCount">クリアスキャン実施回数</param>
        /// <param name="band">バンドコード</param>
        /// <param name="gp">GP番号</param>
        bool IEngine.dwr_CHANNEL_SCAN_CLEAR_SCAN(uint handle, int channelIndex, byte repeatCount, BandCode band, byte gp)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}, repeatCount = {2}, band = {3}, gp = {4}", handle, channelIndex, repeatCount, band, gp);
            // BandCode is cast straight to byte instead of going through TypeConverter.ToEngine as
            // in dwr_BAND_SELECT, so the enum's numeric value is what the engine receives.
            // Changing BandCode's underlying values would change what all scan commands send.
            // repeatCount and gp are raw bytes.
            bool ret = CoreEngine.dwr_CHANNEL_SCAN_CLEAR_SCAN(handle, TypeConverter.ToEngine(channelIndex), repeatCount, (byte)band, gp);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// チャンネルスキャン - クリアスキャン結果取得
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        object IEngine.dwr_CHANNEL_SCAN_CLEAR_SCAN_GetResult(uint handle, int channelIndex)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}", handle, channelIndex);
            // The result is read separately from dwr_CHANNEL_SCAN_CLEAR_SCAN, which only starts
            // the scan. It is returned as object without a null check.
            return CoreEngine.dwr_CHANNEL_SCAN_CLEAR_SCAN_GetResult(handle, TypeConverter.ToEngine(channelIndex));
        }

        /// <summary>
        /// チャンネルスキャン - アクティブスキャン開始
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="repeatCount">アクティブスキャン実施回数</param>
        /// <param name="band">バンドコード</param>
        /// <param name="gp">GP番号</param>
        bool IEngine.dwr_CHANNEL_SCAN_ACTIVE_SCAN(uint handle, int channelIndex, byte repeatCount, BandCode band, byte gp)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}, repeatCount = {2}, band = {3}, gp = {4}", handle, channelIndex, repeatCount, band, gp);
            // Uses the same direct byte cast of the band as the clear scan, with raw repeatCount
            // and gp.
            var ret = CoreEngine.dwr_CHANNEL_SCAN_ACTIVE_SCAN(handle, TypeConverter.ToEngine(channelIndex), repeatCount, (byte)band, gp);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// チャンネルスキャン - アクティブスキャン結果取得
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        object IEngine.dwr_CHANNEL_SCAN_ACTIVE_SCAN_GetResult(uint handle, int channelIndex)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}", handle, channelIndex);
            // Reads the active-scan result, returned as object without checks or error entries.
            return CoreEngine.dwr_CHANNEL_SCAN_ACTIVE_SCAN_GetResult(handle, TypeConverter.ToEngine(channelIndex));
        }

        /// <summary>
        /// チャンネルスキャン - スペクトラムスキャン開始
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="repeatCount">スペクトラムスキャン実施回数</param>
        /// <param name="band">バンドコード</param>
        /// <param name="gp">GP番号</param>
        /// <param name="startCh">スキャン開始CH番号</param>
        /// <param name="endCh">スキャン終了CH番号</param>
        bool IEngine.dwr_CHANNEL_SCAN_SPECTRUM_SCAN(uint handle, int channelIndex, byte repeatCount, BandCode band, byte gp, ushort startCh, ushort endCh)
        {
            Log.InfoFormat($"handle = {handle}, channelIndex = {channelIndex}, repeatCount = {repeatCount}" +
                            $", band = {band}, gp = {gp}, startCh = {startCh}, endCh = {endCh}");
            // startCh and endCh are passed as given, along with the same byte-cast band used by
            // the other scan commands.
            bool ret = CoreEngine.dwr_CHANNEL_SCAN_SPECTRUM_SCAN(handle, TypeConverter.ToEngine(channelIndex), repeatCount, (byte)band, gp, startCh, endCh);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// チャンネルスキャン - スペクトラムスキャン結果取得
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        object IEngine.dwr_CHANNEL_SCAN_SPECTRUM_SCAN_GetResult(uint handle, int channelIndex)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}", handle, channelIndex);
            // Reads the spectrum-scan result, returned as object without checks or error entries.
            return CoreEngine.dwr_CHANNEL_SCAN_SPECTRUM_SCAN_GetResult(handle, TypeConverter.ToEngine(channelIndex));
        }

        /// <summary>
        /// チャンネルスキャン - スキャン停止
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="band">バンドコード</param>
        /// <param name="gp">GP番号</param>
        bool IEngine.dwr_CHANNEL_SCAN_SCAN_STOP(uint handle, int channelIndex, BandCode band, byte gp)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}, band = {2}, gp = {3}", handle, channelIndex, band, gp);
            // Stop takes the band and gp as well, cast the same way, and the result is returned
            // without an error entry.
            return CoreEngine.dwr_CHANNEL_SCAN_SCAN_STOP(handle, TypeConverter.ToEngine(channelIndex), (byte)band, gp);
        }

        /// <summary>
        /// アンバランス出力アッテネータの設定
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="unbalOutAtt">アンバランス出力アッテネータの値</param>
        bool IEngine.dwr_UNBAL_OUT_ATT(uint handle, int channelIndex, UnbalOutAtt unbalOutAtt)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, UnbalOutAtt = {unbalOutAtt}");
            // The channel index and the attenuator value are converted, and the result is returned
            // unlogged.
            return CoreEngine.dwr_UNBAL_OUT_ATT(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(unbalOutAtt));
        }

        /// <summary>
        /// グランドリフトの設定
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="groundLift">グランドリフトの値</param>
        bool IEngine.dwr_GROUND_LIFT(uint handle, int channelIndex, GroundLift groundLift)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, GroundLift = {groundLift}");
            // The ground-lift value is converted like the other per-channel enums.
            return CoreEngine.dwr_GROUND_LIFT(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(groundLift));
        }

		/// <summary>
		/// CODEC MODEを設定する
		/// </summary>
		/// <param name="handle">デバイスハンドル</param>
		/// <param name="channelIndex">チャンネルインデックス</param>
		/// <param name="codecMode">CODEC MODEの値</param>
		/// <returns>メッセージ送信に失敗した場合はfalse</returns>
		bool IEngine.dwr_CODEC_MODE(uint handle, int channelIndex, CodecMode codecMode)
		{
			Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, CodecMode = {2}", handle, channelIndex, codecMode);
			// The codec mode is converted and stored. dwr_SEND_CODEC_MODE_TO_TX is the separate
			// call that sends it to the transmitter.
			return (CoreEngine.dwr_CODEC_MODE(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(codecMode)));
		}

        /// <summary>
        /// AFの出力位置を設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス。</param>
        /// <param name="afOutput">AF出力の値</param>
        bool IEngine.dwr_AF_OUTPUT(uint handle, int channelIndex, AFOutput afOutput)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, AFOutput = {2}", handle, channelIndex, afOutput);
            // AFOutput is encoded with AFOutputCoder.Encode instead of TypeConverter.ToEngine, so
            // that coder alone defines the value sent.
            return (CoreEngine.dwr_AF_OUTPUT(handle, TypeConverter.ToEngine(channelIndex), AFOutputCoder.Encode(afOutput)));
        }

        /// <summary>
        /// Output1(AES/EBU)のレベル設定を操作する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="output1Level">Output1(AES/EBU)のレベルの値</param>
        bool IEngine.dwr_OUTPUT1_LEVEL(uint handle, int channelIndex, Output1Level output1Level)
        {
            // The interface method is named OUTPUT1 but the engine call is dwr_MAIN_OUT_LEVEL. The
            // Output1Level enum is cast straight to byte, so its numeric value is both the logged
            // value and the level sent.
            Log.InfoFormat("handle = {0}, channelIndex = {1}, value = {2}",handle, channelIndex, (byte)output1Level);
            var ret = CoreEngine.dwr_MAIN_OUT_LEVEL(handle, TypeConverter.ToEngine(channelIndex), (byte)output1Level);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// RF Remote機能の設定を操作する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="rmSetting">RF Remote機能の値</param>
        bool IEngine.dwr_RF_REMOTE(uint handle, int channelIndex, RMSetting rmSetting)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, Value = {2}", handle, channelIndex, rmSetting);
            // The RF remote setting is converted, and a false result adds an error entry.
            var ret = CoreEngine.dwr_RF_REMOTE(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(rmSetting));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// DWT無線情報を設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="dwtInformation">DWT無線情報の値</param>
        bool IEngine.dwr_DWT_INFORMATION(uint handle, int channelIndex, DwtInformation dwtInformation)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}");
            // The whole DwtInformation object is converted at once. Only handle and channel are
            // logged, not its contents.
            bool ret = CoreEngine.dwr_DWT_INFORMATION(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(dwtInformation)
                );
            if (!ret)
            {
                Log.Error("");
                return false;
            }
            return true;
        }

        /// <summary>
        /// ペアリング情報を設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="paringListIndex">ペアリングリストのインデックス</param>
        /// <param name="txName">Tx名</param>
        bool IEngine.dwr_PAIRING_SELECT(uint handle, int channelIndex, byte paringListIndex, string txName)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, paringListIndex = {2}, txName = {3}", handle, channelIndex, paringListIndex, txName);
            // The pairing-list index and transmitter name are forwarded unchanged. The result is
            // returned without an error entry.
            return CoreEngine.dwr_PAIRING_SELECT(handle, TypeConverter.ToEngine(channelIndex), paringListIndex,
                txName);
        }

        /// <summary>
        /// 省電力設定を操作する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="powerSave">省電力設定の値</param>
        bool IEngine.dwr_TX_POWER_SAVE(uint handle, int channelIndex, PowerSave powerSave)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, PowerSave = {powerSave}");
            // The power-save enum is converted per channel, and failures show only in the return
            // value.
            return CoreEngine.dwr_TX_POWER_SAVE(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(powerSave));
        }

        /// <summary>
        /// RF出力を操作する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="rfPower">RF出力の値</param>
        /// <param name="rfPowerValue">RF出力の数値</param>
        bool IEngine.dwr_TX_RF_POWER(uint handle, int channelIndex, RFPower rfPower, ushort rfPowerValue)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, RFPower = {rfPower}, RFPowerValue = {rfPowerValue}");
            // rfPower and rfPowerValue travel together: the enum is converted while the numeric
            // value goes through unchanged as a ushort.
            return CoreEngine.dwr_TX_RF_POWER(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(rfPower), rfPowerValue);
        }

        /// <summary>
        /// Low Cutフィルタを操作する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="lcf">Low Cutフィルタの値</param>
        bool IEngine.dwr_TX_LCF(uint handle, int channelIndex, ushort lcf)
        {
            Log.InfoFormat($"Handle = {handle}, ChannelIndex = {channelIndex}, lcf = {lcf}");
            // The low-cut value is a raw ushort passed on without conversion.
            return CoreEngine.dwr_TX_LCF(handle, TypeConverter.ToEngine(channelIndex), lcf);
        }

        /// <summary>
        /// 48V供給設定を操作する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="phantomStatus">48V供給設定の値</param>
        bool IEngine.dwr_TX_48V(uint handle, int channelIndex, PhantomStatus phantomStatus)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, value = {2}", handle, channelIndex, phantomStatus);
            // The phantom-power state is converted like the other per-channel enums.
            return CoreEngine.dwr_TX_48V(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(phantomStatus));
        }

        /// <summary>
        /// Attを設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="att">Attの値</param>
        bool IEngine.dwr_TX_ATT(uint handle, int channelIndex, sbyte att)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, ATT = {2}", handle, channelIndex, att);
            // att is a signed byte, so negative values can be expressed and reach the engine
            // unchanged.
            return (CoreEngine.dwr_TX_ATT(handle, TypeConverter.ToEngine(channelIndex), att));
        }

        /// <summary>
        /// ゲイン周波数CH情報の無線を実行する。設定は dwr_GP_CH関数 にて行う
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="ack">送信結果 (True:送信成功 False:送信失敗)</param>
        bool IEngine.dwr_SEND_GP_CH_TO_TX(uint handle, int channelIndex, ref bool ack)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}", handle, channelIndex);
            // ack is logged only when the call returns true. On false the ack value is neither
            // logged nor reset, so callers should read ack only after a true return.
            var ret = CoreEngine.dwr_SEND_GP_CH_TO_TX(handle, TypeConverter.ToEngine(channelIndex), ref ack);
            if (ret)
            {
                Log.InfoFormat("ACK = {0}", ack);
                return ret;
            }

            Log.Error("");
            return ret;
        }

        /// <summary>
        /// RF周波数をリモートコントロールCPUに送信する。
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        bool IEngine.dwr_SEND_RF_FREQ_TO_RM_CPU(uint handle, int channelIndex)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}", handle, channelIndex);

            // Sends the channel's RF frequency; a false result adds an error entry and returns
            // false.
            if (!CoreEngine.dwr_SEND_RF_FREQ_TO_RM_CPU(handle, TypeConverter.ToEngine(channelIndex)))
            {
                Log.Error("");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tx名を設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="transmitterName">Tx名</param>
        bool IEngine.dwr_TX_NAME(uint handle, int channelIndex, string transmitterName)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, TransmitterName = {2}", handle, channelIndex, transmitterName);

            // The transmitter name is logged and forwarded as given.
            return CoreEngine.dwr_TX_NAME(handle, TypeConverter.ToEngine(channelIndex), transmitterName);
        }
        
        /// <summary>
        /// MIC/LINE入力レベルを設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="inputLevelStatus">MIC/LINE入力レベルの値</param>
        bool IEngine.dwr_TX_MIC_LINE_SEL(uint handle, int channelIndex, InputLevelStatus inputLevelStatus)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, InputLevelStatus = {2}", handle, channelIndex, inputLevelStatus);
            // The input level is converted, and failures show only in the return value.
            return CoreEngine.dwr_TX_MIC_LINE_SEL(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(inputLevelStatus));
        }

        /// <summary>
        /// 送信機の使用時間リセットをする
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        bool IEngine.dwr_TX_BATTERY_TIME_RESET(uint handle, int channelIndex)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}", handle, channelIndex);
            // Resets the transmitter's usage time for the channel; there is no error entry on
            // failure.
            return CoreEngine.dwr_TX_BATTERY_TIME_RESET(handle, TypeConverter.ToEngine(channelIndex));
        }

        /// <summary>
        /// 内部SGの出力設定
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="internalSG">内部SGの出力設定の値</param>
        bool IEngine.dwr_TX_INTERNAL_SG(uint handle, int channelIndex, InternalSG internalSG)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, InternalSG = {2}", handle, channelIndex, internalSG);
            // The internal SG setting is converted like the other per-channel enums.
            return CoreEngine.dwr_TX_INTERNAL_SG(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(internalSG));
        }

        /// <summary>
        /// POWER SW Lock設定を操作する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="powerSWLock">POWER SW Lockの値</param>
        bool IEngine.dwr_TX_POWER_SW_LOCK(uint handle, int channelIndex, bool powerSWLock)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}, powerSWLock = {2}", handle, channelIndex, powerSWLock);
            // The lock flag is sent directly with no conversion.
            return CoreEngine.dwr_TX_POWER_SW_LOCK(handle, TypeConverter.ToEngine(channelIndex), powerSWLock);
        }

        /// <summary>
        /// CodecModeをTXに送信する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        bool IEngine.dwr_SEND_CODEC_MODE_TO_TX(uint handle, int channelIndex)
        {
            Log.InfoFormat("Handle = {0}, ChannelIndex = {1}", handle, channelIndex);
            // Sends the codec mode previously set with dwr_CODEC_MODE;
            // dwr_get_CODEC_MODE_TO_TX_STATUS reads the matching status.
            return CoreEngine.dwr_SEND_CODEC_MODE_TO_TX(handle, TypeConverter.ToEngine(channelIndex));
        }

        /// <summary>
        /// 送信機の検索を行う
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">Rx チャンネルインデックス</param>
        bool IEngine.dwr_SEARCH_TX(uint handle, int channelIndex)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}", handle, channelIndex);
            // Only starts the search. dwr_GET_STATUS_FOR_SEARCH_TX is the getter that reports its
            // state and result.
            bool ret = CoreEngine.dwr_SEARCH_TX(handle, TypeConverter.ToEngine(channelIndex));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// バッテリー表示を操作する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">Rx チャンネルインデックス</param>
        /// <param name="batteryDisplayMode">バッテリー表示の値</param>
        bool IEngine.dwr_TX_BATTERY_DISPLAY(uint handle, int channelIndex, BatteryDisplayMode batteryDisplayMode)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}, value = {2}", handle, channelIndex, batteryDisplayMode);
            // The display mode is converted, and a false result adds an error entry.
            bool ret = CoreEngine.dwr_TX_BATTERY_DISPLAY(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(batteryDisplayMode));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// 送信機のTX Lockを操作する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">Rx チャンネルインデックス</param>
        /// <param name="txLock">TX Lockの値</param>
        bool IEngine.dwr_TX_LOCK(uint handle, int channelIndex, TXLock txLock)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}, value = {2}", handle, channelIndex, txLock);
            // The TX Lock value is converted with the same pattern and error entry.
            bool ret = CoreEngine.dwr_TX_LOCK(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(txLock));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// チャンネルラベルを設定する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">Rx チャンネルインデックス</param>
        /// <param name="label">ラベル</param>
        bool IEngine.dwr_CHANNEL_LABEL(uint handle, int channelIndex, string label)
        {
            // The label is logged inside quotes so leading or trailing spaces stay visible in the
            // log.
            Log.Info($"handle={handle} ch={channelIndex} value='{label}'");
            if (!CoreEngine.dwr_CHANNEL_LABEL(handle, TypeConverter.ToEngine(channelIndex), label))
            {
                Log.Error("");
                return false;
            }
            return true;
        }

        /// <summary>
        /// DWRの送信機タイプを設定する。
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">Chのインデックスを指定します。</param>
        /// <param name="transmitterType">DWTのタイプを設定します。</param>
        bool IEngine.dwr_TX_TYPE(uint handle, int channelIndex, TransmitterType transmitterType)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}, value = {2}", handle, channelIndex, transmitterType);
            // The transmitter type is converted, and a false result adds an error entry.
            bool ret = CoreEngine.dwr_TX_TYPE(handle, TypeConverter.ToEngine(channelIndex), TypeConverter.ToEngine(transmitterType));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// SEARCH Txのステータス表示情報を取得する
        /// </summary>
        /// <param name="handle">DWRに割り当てられたデバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        SearchTXStatusInfo? IEngine.dwr_GET_STATUS_FOR_SEARCH_TX(uint handle, int channelIndex)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}", handle, channelIndex);
            // The engine method is spelled with a lower-case "get", unlike this interface method.
            // A null engine result is logged and returned as a null SearchTXStatusInfo?.
            var stat = CoreEngine.dwr_get_STATUS_FOR_SEARCH_TX(handle, TypeConverter.ToEngine(channelIndex));
			if (stat == null)
			{
                Log.Error("");
				return null;
			}

            // Any status other than RUNNING or IDLE falls back to RUNNING.
            var searchTXStatus = TXStatus.Running;
            // Only the two listed engine statuses are matched, so IDLE is the only way to obtain
            // TXStatus.Idle.
            switch (stat.Status)
            {
                case TypeOfDWTCommandStatus.RUNNING:
                    searchTXStatus = TXStatus.Running;
                    break;
                case TypeOfDWTCommandStatus.IDLE:
                    searchTXStatus = TXStatus.Idle;
                    break;
            }

            // Any result other than COMPLETE or RM_DISSCONNECT falls back to RM_DISSCONNECT, so an
            // unknown result is never reported as success.
            var searchTXResult = SearchTXResult.RMDissconnect;
            switch (stat.Result)
            {
                case TypeOfDWTCommandResult.COMPLETE:
                    searchTXResult = SearchTXResult.Complete;
                    break;
                case TypeOfDWTCommandResult.RM_DISSCONNECT:
                    searchTXResult = SearchTXResult.RMDissconnect;
                    break;
            }
            // Status and result are mapped independently, so a running status can be paired with
            // either result, and the pair is returned as one struct.
            var ret = new SearchTXStatusInfo(searchTXStatus, searchTXResult);
            return ret;
        }

        /// <summary>
        /// Port Blockに搭載されているレシーバのIPアドレスリストを取得
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        PBSlotInfo[] IEngine.get_pb_RECEIVER_IP_ADDRESS(uint handle)
        {
            // A null list is logged with the handle and returned as null instead of an empty
            // array.
            var infoList = CoreEngine.get_pb_RECEIVER_IP_ADDRESS(handle);
            if (infoList == null)
            {
                Log.ErrorFormat("Handle={0}", handle);
                return null;
            }
			// The output array has the same length and order as the engine's list, one PBSlotInfo
			// per slot holding that slot's Enabled flag and IPAddress. An empty engine list gives
			// an empty array.
			PBSlotInfo[] ipAdrList = new PBSlotInfo[infoList.Length];
			for (int idx = 0; idx < infoList.Length; idx++)
			{
				var item = infoList[idx];
				ipAdrList[idx] = new PBSlotInfo(item.Enabled, item.IPAddress);
			}

			return ipAdrList;
        }

        /// <summary>
        /// コアエンジンの内部情報を更新する
        /// </summary>
        bool IEngine.pb_UpdateReceiverInfo(uint handle)
        {
            Log.InfoFormat("Handle={0}", handle);
            // Success returns at once; only a false result writes the error entry.
            if (CoreEngine.pb_UpdateReceiverInfo(handle))
            {
                return true;
            }
            Log.ErrorFormat("Handle={0}", handle);
            return false;
        }


        /// <summary>
        /// アンテナアッテネータを設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="a">ANT A のアッテネータ</param>
        /// <param name="b">ANT B のアッテネータ</param>
        bool IEngine.pb_ANT_ATT(uint handle, AntAtt a, AntAtt b)
        {
            // Both attenuators are labelled AntAtt in the log. The first value is A and the second
            // is B, in the same order they go to the engine.
            Log.InfoFormat($"Handle = {handle}, AntAtt = {a}, AntAtt = {b}");

            return CoreEngine.pb_ANT_ATT(handle,
                TypeConverter.ToEngine(a),
                TypeConverter.ToEngine(b));
        }

        /// <summary>
        /// アンテナDC出力設定を設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="antDCOut">アンテナDC出力の値</param>
        bool IEngine.pb_ANT_DC_OUTPUT(uint handle, AntDCOut antDCOut)
        {
            Log.InfoFormat($"Handle = {handle}, AntDCOut = {antDCOut}");
            // The DC output value is converted and sent, and the result is returned without an
            // error entry.
            return 
                CoreEngine.pb_ANT_DC_OUTPUT(handle,
                    TypeConverter.ToEngine(antDCOut));
        }

        /// <summary>
        /// アナログ出力レベルを設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="analogOutputLevel">アナログ出力レベルの値</param>
        bool IEngine.pb_ANALOG_OUTPUT_LEVEL(uint handle, AnalogOutputLevel analogOutputLevel)
        {
            Log.InfoFormat($"Handle = {handle}, AnalogOutputLevel = {analogOutputLevel}");
            // The analog level is converted for the whole port block, without a channel index.
            return 
                CoreEngine.pb_ANALOG_OUTPUT_LEVEL(handle,
                    TypeConverter.ToEngine(analogOutputLevel));
        }

        /// <summary>
        /// MICブロックのAES/EBUレベルを設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="aesEbuLvl">AES/EBUレベルの値</param>
        bool IEngine.pb_AES_EBU_LVL_MIC(uint handle, AesEbuLvl aesEbuLvl)
        {
            Log.InfoFormat("Handle = {0}, AesEbuLvl = {1}", handle, aesEbuLvl);
            // The AES/EBU level is converted and sent unlogged on failure.
            return CoreEngine.pb_AES_EBU_LVL_MIC(handle, TypeConverter.ToEngine(aesEbuLvl));
        }

        /// <summary>
        /// ワードクロック・ソースを設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="wordSync">ワードクロック・ソースの値</param>
        bool IEngine.pb_WORD_SYNC_SOURCE(uint handle, WordSync wordSync)
        {
            Log.InfoFormat("Handle = {0}, WordSync = {1}", handle, wordSync);
            // Same pattern as the receiver's word-sync call, here targeting the port block handle.
            return CoreEngine.pb_WORD_SYNC_SOURCE(handle, TypeConverter.ToEngine(wordSync));
        }

        /// <summary>
        /// HPモニタモードを設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="hpMonitorMode">HPモニタの値</param>
        bool IEngine.pb_HP_MONITOR_MODE(uint handle, HPMonitorMode hpMonitorMode)
        {
            Log.InfoFormat("Handle = {0}, HPMonitorMode = {1}", handle, hpMonitorMode);
            // The headphone monitor mode is converted before the call.
            return CoreEngine.pb_HP_MONITOR_MODE(handle, TypeConverter.ToEngine(hpMonitorMode));
        }

        /// <summary>
        /// 名称を設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="pbName">Port Blockの名称</param>
        bool IEngine.pb_PB_NAME(uint handle, string pbName)
        {
            Log.InfoFormat("Handle = {0}, PBName = {1}", handle, pbName);
            // The name string is logged and forwarded as given.
            return CoreEngine.pb_PB_NAME(handle, pbName);
        }

        /// <summary>
        /// アラーム設定を設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="alertFunctionSetting">アラーム検出条件</param>
        bool IEngine.pb_ALERT_FUNCTION_SETTING(uint handle, AlertFunctionSetting alertFunctionSetting)
        {
            // Logs the same eight alert conditions in the same order as dwr_ALERT_FUNCTION_SETTING
            // before converting the whole setting.
            Log.InfoFormat("Handle = {0}, AlertFunction = [{1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}]", handle, alertFunctionSetting.RFLow, alertFunctionSetting.RFOver, alertFunctionSetting.QLLow, alertFunctionSetting.AFPeak, alertFunctionSetting.TransmitterBatteryLow, alertFunctionSetting.EncryptionUnmatch, alertFunctionSetting.ExternalWordSync, alertFunctionSetting.CodecModeUnmatch);
            return CoreEngine.pb_ALERT_FUNCTION_SETTING(handle, TypeConverter.ToEngine(alertFunctionSetting));
        }

        /// <summary>
        /// モニタ選択
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="hpMonitorSettings">モニタ選択の値</param>
        bool IEngine.pb_SELECT_MONITOR(uint handle, byte hpMonitorSettings)
        {
            Log.InfoFormat("Handle = {0}, HPMonitorSettings = {1}", handle, hpMonitorSettings);
            // hpMonitorSettings is a raw byte with no enum conversion, so the caller's byte is
            // sent exactly.
            return CoreEngine.pb_SELECT_MONITOR(handle, hpMonitorSettings);
        }

        /// <summary>
        /// QL感度調整を設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="qlSensitivity">QL検出感度の値</param>
        bool IEngine.pb_QL_SENSITIVITY(uint handle, QLSensitivity qlSensitivity)
        {
            Log.InfoFormat("Handle = {0}, QLSensitivity = {1}", handle, qlSensitivity);
            // The sensitivity is converted as in the receiver variant and returned unlogged.
            return CoreEngine.pb_QL_SENSITIVITY(handle, TypeConverter.ToEngine(qlSensitivity));
        }

        /// <summary>
        /// 充電モード設定を設定する
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="bcChargeMode">充電モードの値</param>
        bool IEngine.bc_CHARGE_MODE(uint handle, BCChargeMode bcChargeMode)
        {
            Log.InfoFormat("handle = {0}, value = {1}", handle, bcChargeMode);
            // The charge mode is converted, and a false result adds an error entry.
            bool ret = CoreEngine.bc_CHARGE_MODE(handle, TypeConverter.ToEngine(bcChargeMode));
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }

        /// <summary>
        /// IDENTIFICATIONの設定を設定する。
        /// </summary>
        /// <param name="handle">デバイスハンドル</param>
        /// <param name="channelIndex">チャンネルインデックス</param>
        /// <param name="blinkOn">ブリンクのオン・オフ</param>
        bool IEngine.bc_IDENTIFICATION(uint handle, int channelIndex, bool blinkOn)
        {
            Log.InfoFormat("handle = {0}, channelIndex = {1}, blinkOn = {2}", handle, channelIndex, blinkOn);
            // blinkOn is forwarded as given with the converted channel index; a false result adds
            // an error entry.
            bool ret = CoreEngine.bc_IDENTIFICATION(handle, TypeConverter.ToEngine(channelIndex), blinkOn);
            if (!ret)
            {
                Log.Error("");
            }
            return ret;
        }
        #endregion

        #region CLR関連

        /// <summary>
        /// 引数で指定されたファイル名のCPAファイルを読み込みCPAFormatDataを取得する。
        /// </summary>
        /// <param name="filePath">CPAファイル名</param>
        /// <returns>CPAファイルの内容</returns>
        object IEngine.LoadCPAFile(string filePath)
        {
            // The engine's file contents are returned as object without checks; SaveCPAFile
            // accepts them back only as CPAFormatData.
            return CoreEngine.LoadCPAFile(filePath);
        }

        /// <summary>
        /// CPAFormatDataオブジェクトの内容を引数で指定されたCPAファイルに書き込む。
        /// </summary>
        /// <param name="cpaFormatData">CPAファイルの内容</param>
        /// <param name="filePath">CPAファイル名</param>
        /// <exception cref="ArgumentException">渡された引数が不正な場合</exception>
        bool IEngine.SaveCPAFile(object cpaFormatData, string filePath)
        {
            // The type check also rejects null, since 'is' is false for null, and both cases throw
            // ArgumentException naming the parameter.
            if (!(cpaFormatData is CPAFormatData))
            {
                throw new ArgumentException("Invalid cpa format data", nameof(cpaFormatData));
            }

            return CoreEngine.SaveCPAFile(cpaFormatData as CPAFormatData, filePath);
        }

        /// <summary>
        /// 引数で指定されたファイル名のSCDATファイルを読み込む。
        /// </summary> 
        /// <param name="filePath">SCDATファイル名</param>
        /// <returns>SCDATファイルの内容</returns>
        object IEngine.LoadSCDATFile(string filePath)
        {
            // Returned as object with no null check or error entry.
            return CoreEngine.LoadSCDATFile(filePath);
        }

        /// <summary>
        /// SCDATFormatDataオブジェクトの内容を引数で指定されたSCDATファイルに書き込む。
        /// </summary>
        /// <param name="scdatFormatData">SCDATファイルの内容</param>
        /// <param name="filePath">SCDATファイル名</param>
        /// <exception cref="ArgumentException">渡された引数が不正な場合</exception>
        bool IEngine.SaveSCDATFile(object scdatFormatData, string filePath)
        {
            // Same rule as SaveCPAFile: a wrong type or null throws before the engine is called.
            if (!(scdatFormatData is SCDATFormatData))
            {
                throw new ArgumentException("Invalid scdat format data", nameof(scdatFormatData));
            }

            return CoreEngine.SaveSCDATFile(scdatFormatData as SCDATFormatData, filePath);
        }

        #endregion

        #region Private, Protected メソッド

        /// <summary>
        /// コールバック。エンジンから通知されるイベントを処理する。
        /// </summary>
        /// <param name="eNotification">ノーティフィケーション</param>
        /// <param name="Param1">Param1</param>
        /// <param name="Param2">Param2</param>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        private void CoreEngine_Callback(Notification eNotification, int Param1, int Param2)
        {
            // Each case reads Param1 and Param2 according to the notification, and a code that
            // matches no case is ignored without logging. Handlers run synchronously on whatever
            // thread the native library calls this from, so a slow handler holds up the engine's
            // call until it returns.
            switch (eNotification)
            {
                case Notification.DetectDeviceBegin:
                    Log.InfoFormat("DetectDeviceBegin");
                    // The ?.Invoke form raises the event only when a handler is attached. The
                    // event field is read once, so a handler removed at the same moment cannot
                    // cause a null reference.
                    DetectDeviceBegin?.Invoke(this, EventArgs.Empty);
                    break;
                case Notification.DetectDeviceProgress:
                    // Progress is not logged, unlike most notifications. Param1 is the numerator
                    // and Param2 the denominator: for example, 3 and 10 mean three of ten steps
                    // done.
                    DetectDeviceProgress?.Invoke(this,
                        new EngineProgressEventArgs {ProgressNumerator = Param1, ProgressDenominator = Param2});
                    break;
                case Notification.DetectDeviceEnd:
                    Log.InfoFormat("DetectDeviceEnd");
                    DetectDeviceEnd?.Invoke(this, EventArgs.Empty);
                    break;
                case Notification.LoadedDeviceBegin:
                    Log.InfoFormat("LoadedDeviceBegin");
                    LoadedDeviceBegin?.Invoke(this, EventArgs.Empty);
                    break;
                case Notification.LoadedDeviceEnd:
                    Log.InfoFormat("LoadedDeviceEnd");
                    LoadedDeviceEnd?.Invoke(this, EventArgs.Empty);
                    break;
                case Notification.DeviceDetected:
                {
                    // For registration notifications Param1 carries the device type as a raw int,
                    // passed on without enum conversion, and Param2 carries the handle.
                    int deviceType = Param1;
                    // The int-to-uint cast reinterprets the bits in the default unchecked context,
                    // so a negative value becomes a large handle: -1 becomes 4294967295.
                    uint deviceHandle = (uint) Param2;
                    Log.InfoFormat("DeviceDetected: DeviceType={0}, Handle={1}", deviceType, deviceHandle);
                    DeviceDetected?.Invoke(this, new EngineDeviceRegistrationEventArgs
                        {DeviceType = deviceType, Handle = deviceHandle});
                    break;
                }
                case Notification.DeviceRegistered:
                {
                    // Same parameter layout as DeviceDetected: type in Param1, handle in Param2.
                    int deviceType = Param1;
                    uint deviceHandle = (uint) Param2;
                    Log.InfoFormat("DeviceRegistered: DeviceType={0}, Handle={1}", deviceType, deviceHandle);
                    DeviceRegistered?.Invoke(this, new EngineDeviceRegistrationEventArgs
                        {DeviceType = deviceType, Handle = deviceHandle});
                    break;
                }
                case Notification.DeviceUnregistered:
                {
                    // Unregistration uses the same type and handle layout as registration.
                    int deviceType = Param1;
                    uint deviceHandle = (uint) Param2;
                    Log.InfoFormat("DeviceUnregistered: DeviceType={0}, Handle={1}", deviceType, deviceHandle);
                    DeviceUnregistered?.Invoke(this, new EngineDeviceRegistrationEventArgs
                        {DeviceType = deviceType, Handle = deviceHandle});
                    break;
                }
                case Notification.DeviceUnregisteredAll:
                    Log.InfoFormat("DeviceUnregisteredAll");
                    DeviceUnregisteredAll?.Invoke(this, EventArgs.Empty);
                    break;
                case Notification.DeviceUpdatedAlmostAll:
                    // Here the layout differs: Param1 is the handle and Param2 is a bit mask of
                    // what was updated, passed through as UpdateInfoMask.
                    DeviceUpdatedAlmostAll?.Invoke(this, new EngineDeviceUpdatedAlmostAllEventArgs
                        {Handle = (uint) Param1, UpdateInfoMask = Param2});
                    break;
                case Notification.DeviceUpdatedSmall:
                    // Only Param1, the handle, is used, and Param2 is ignored for this
                    // notification.
                    DeviceUpdatedSmall?.Invoke(this, new EngineBasicDeviceEventArgs {Handle = (uint) Param1});
                    break;
                case Notification.DeviceDeadOrAlive:
                {
                    uint handle = (uint) Param1;
                    // Only a Param2 of exactly 1 means alive, and any other value, such as 0 or 2,
                    // is reported as dead. Example: Param1 7 with Param2 1 raises Handle 7, Alive
                    // true.
                    var alive = Param2 == 1;
                    Log.InfoFormat("DeviceDeadOrAlive: Handle={0}, Alive={1}", handle, alive);
                    DeviceDeadOrAlive?.Invoke(this, new EngineDeviceDeadOrAliveEventArgs {Handle = handle, Alive = alive});
                    break;
                }
                case Notification.SaveSRDFileBegin:
                    Log.Info("SaveSRDFileBegin");
                    SaveSRDFileBegin?.Invoke(this, EventArgs.Empty);
                    break;
                case Notification.SaveSRDFileProgress:
                    // SRD save progress uses the same numerator and denominator layout as
                    // detection progress, but every step is logged.
                    Log.InfoFormat("SaveSRDFileProgress: Numerator={0}, Denominator={1}", Param1, Param2);
                    SaveSRDFileProgress?.Invoke(this,
                        new EngineProgressEventArgs {ProgressNumerator = Param1, ProgressDenominator = Param2});
                    break;
                case Notification.SaveSRDFileEnd:
                    Log.Info("SaveSRDFileEnd");
                    SaveSRDFileEnd?.Invoke(this, EventArgs.Empty);
                    break;
                case Notification.DeviceFirstPolling:
                    Log.Info("DeviceFirstPolling");
                    // Reuses the basic event args, with the handle taken from Param1.
                    DeviceFirstPolling?.Invoke(this, new EngineBasicDeviceEventArgs {Handle = (uint) Param1});
                    break;
            }
        }
        #endregion

        #region Interop

        // delegate for callback
        private delegate void CoreEngineCallback(Notification eNotification, int Param1, int Param2);

        // callback proc setter
        [DllImport("WirelessStudioEngineCLR.dll", EntryPoint = "WSELIB_SetCallbackProc", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WSELIB_SetCallbackProc(CoreEngineCallback callback);

        #endregion
    }
}
