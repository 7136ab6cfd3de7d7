/*
 * Wraps a WirelessStudioDante instance behind the IDante interface and turns callbacks from the
 * native WirelessStudioDanteCLR.dll into .NET events. The constructor registers CoreDante_Callback
 * with the native library and keeps that delegate alive with a GCHandle. Cleanup uninitializes the
 * core, frees the handle and clears CoreDante. Each native callback is appended to a locked queue,
 * and only the callback that finds the queue empty starts a Task.Run worker; that worker raises
 * the matching event for each entry in arrival order and drains the queue one entry at a time. The
 * remaining methods forward to CoreDante, most of them logging a bare error line when it returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using MelsaZo;

namespace Sony.WirelessStudio.Models
{
    public class DanteBridge : IDante, ICleanup
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Called once, from the constructor. The native side keeps the function pointer, so the
        /// delegate passed here must stay reachable for as long as the native code can call it. The
        /// calling convention must match the native declaration.
        /// </summary>
        [DllImport("WirelessStudioDanteCLR.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WSELIB_SetDanteCallbackProc(CoreDanteCallback callback);

        /// <summary>
        /// Each native call delivers a notification code and two ints, which CoreDante_Callback
        /// stores together as one queued tuple.
        /// </summary>
        private delegate void CoreDanteCallback(Notification eNotification, int Param1, int Param2);

        public DanteBridge()
        {
            // The core is created before the callback is registered, so a notification that
            // arrives right after registration passes the null check in CoreDante_Callback.
            CoreDante = new WirelessStudioDante();
            // The queue must exist before registration at the end of the constructor, because the
            // first callback enqueues into it.
            _notificationQueue = new Queue<Tuple<Notification, int, int>>();

            // The same delegate instance is stored, pinned by the handle and passed to native
            // code. Passing the method group directly would hand over a temporary delegate that
            // nothing keeps alive.
            Callback = CoreDante_Callback;
            // Allocated once here and released only in Cleanup.
            GCHandle = GCHandle.Alloc(Callback);

			WSELIB_SetDanteCallbackProc(Callback);
        }

        public void Cleanup()
        {
            ((IDante)this).Uninitialize();
            // The handle is freed only after Uninitialize has been requested, so the delegate
            // stays reachable while the core is shutting down.
            GCHandle.Free();
            // After this, late native callbacks are dropped by the null check in
            // CoreDante_Callback. Any IDante or network-interface method called after Cleanup
            // dereferences null and throws NullReferenceException.
            CoreDante = null;
        }

        #region Event

        /// <summary>
        /// All nine events are raised only from the Task.Run worker in CoreDante_Callback. They run
        /// on a thread-pool thread, one at a time and in arrival order, with Result set to the
        /// notification's first parameter.
        /// </summary>
        public event EventHandler<DanteResultEventArgs> DanteHostDetect;

        public event EventHandler<DanteResultEventArgs> DanteDeviceDetectBegin;

        public event EventHandler<DanteResultEventArgs> DanteDeviceDetectEnd;

        public event EventHandler<DanteResultEventArgs> DanteChSetBegin;

        public event EventHandler<DanteResultEventArgs> DanteChSet;

        public event EventHandler<DanteResultEventArgs> DanteChSetEnd;

        public event EventHandler<DanteResultEventArgs> DanteStateChange;

        public event EventHandler<DanteResultEventArgs> DanteGetAddress;

        public event EventHandler<DanteResultEventArgs> DanteOnlineModeChange;

        #endregion Event

        #region Property
        /// <summary>
        /// Set to null by Cleanup, which CoreDante_Callback uses as its signal to stop queuing.
        /// </summary>
        public WirelessStudioDante CoreDante { get; set; }

        private CoreDanteCallback Callback { get; set; }

        private GCHandle GCHandle { get; set; }
        #endregion Property

        #region Public Method

        /// <summary>
        /// Maps 0 to Ch1 and 1 to Ch2; any other value, negative ones included, becomes ChNone
        /// rather than being rejected. So dante_CH_SET with channelIndex 2 passes ChNone to the
        /// core.
        /// </summary>
        public static TypeOfChannel ToDante(int channelIndex)
        {
            switch (channelIndex)
            {
                case 0:
                    return TypeOfChannel.Ch1;

                case 1:
                    return TypeOfChannel.Ch2;

                default:
                    return TypeOfChannel.ChNone;
            }
        }

        #endregion Public Method

        #region IDante implementation

        /// <summary>
        /// The IDante members are explicit implementations, callable only through an IDante
        /// reference; Cleanup relies on this when it casts this to IDante.
        /// </summary>
        bool IDante.Initialize()
        {
            Log.Info("");
            return CoreDante.Initialize();
        }

        /// <summary>
        /// danteConfig must be a DanteControlConfig. For null or any other type, as yields null and
        /// the property read in the log line throws before CoreDante is called.
        /// </summary>
        bool IDante.Initialize(object danteConfig)
        {
            Log.InfoFormat("PollingInterval = {0}", (danteConfig as DanteControlConfig).StatusPollingInterval);
            return CoreDante.Initialize(danteConfig as DanteControlConfig);
        }

        bool IDante.Uninitialize()
        {
            Log.Info("");
            return CoreDante.Uninitialize();
        }

        bool IDante.StartLogger(string logFilePath, int logLevel)
        {
            return CoreDante.StartLogger(logFilePath, logLevel);
        }

        void IDante.EndLogger()
        {
            CoreDante.EndLogger();
        }

        /// <summary>
        /// The detect and channel-set wrappers share one pattern: log the call, forward it, log a
        /// bare error line when the core returns false, and return the core's result unchanged
        /// without throwing.
        /// </summary>
        bool IDante.dante_HOST_DETECT()
        {
            Log.Info("");

            bool ret = CoreDante.dante_HOST_DETECT();

            if (!ret)
            {
                Log.Error("");
            }

            return ret;
        }

        bool IDante.dante_DEVICE_DETECT_BEGIN()
        {
            Log.Info("");

            bool ret = CoreDante.dante_DEVICE_DETECT_BEGIN();

            if (!ret)
            {
                Log.Error("");
            }

            return ret;
        }

        bool IDante.dante_DEVICE_DETECT_END()
        {
            Log.Info("");

            bool ret = CoreDante.dante_DEVICE_DETECT_END();

            if (!ret)
            {
                Log.Error("");
            }

            return ret;
        }

        bool IDante.dante_CH_SET_BEGIN()
        {
            Log.Info("");

            bool ret = CoreDante.dante_CH_SET_BEGIN();

            if (!ret)
            {
                Log.Error("");
            }

            return ret;
        }

        /// <summary>
        /// The raw channelIndex is logged, but the core receives its ToDante mapping, so an
        /// out-of-range index reaches the core as ChNone.
        /// </summary>
        bool IDante.dante_CH_SET(string danteName, int channelIndex)
        {
            Log.InfoFormat("Name = {0}, Channel = {1}", danteName, channelIndex);

            bool ret = CoreDante.dante_CH_SET(danteName, ToDante(channelIndex));

            if (!ret)
            {
                Log.Error("");
            }

            return ret;
        }

        bool IDante.dante_CH_SET_END()
        {
            Log.Info("");

            bool ret = CoreDante.dante_CH_SET_END();

            if (!ret)
            {
                Log.Error("");
            }

            return ret;
        }

        /// <summary>
        /// Forwarded with no logging, unlike the command wrappers above.
        /// </summary>
        bool IDante.dante_DEVICE_NAME_CHECK(string danteName)
        {
            return CoreDante.dante_DEVICE_NAME_CHECK(danteName);
        }

        bool IDante.dante_ONLINE_MODE_SET(bool mode)
        {
            Log.InfoFormat("Mode = {0}", mode);

            bool ret = CoreDante.dante_ONLINE_MODE_SET(mode);

            if (!ret)
            {
                Log.Error("");
            }

            return ret;
        }

        string[] IDante.dante_get_CH_STATE()
        {
            return CoreDante.dante_get_CH_STATE();
        }

        #endregion IDante implementation

        #region NetworkInterface

        public int BeginGetAddress(string danteName)
        {
            return CoreDante.BeginGetAddress(danteName);
        }

        public string EndGetAddress(int id)
        {
            return CoreDante.EndGetAddress(id);
        }

        public int GetMaxNumberOfNetworkInterfaces()
        {
            return CoreDante.GetMaxNumberOfNetworkInterfaces();
        }

		/// <summary>
		/// Returns the core's result unchanged; success is logged at Debug here, while
		/// SetSharedNetworkInterfaces logs success at Info.
		/// </summary>
		public bool SetNetworkInterfaces(string[] netifs)
		{
			if(CoreDante.SetNetworkInterfaces( netifs ))
			{
				Log.Debug( "" );
				return true;
			}
			else
			{
				Log.Error( "" );
				return false;
			}
		}

		public string[] GetAvailableSharedNetworkInterfaces()
        {
            return CoreDante.GetAvailableSharedNetworkInterfaces();
        }

        public string[] GetSharedNetworkInterfaces()
        {
            return CoreDante.GetSharedNetworkInterfaces();
        }

        public bool SetSharedNetworkInterfaces(string[] netifs)
		{
			if (CoreDante.SetSharedNetworkInterfaces(netifs))
			{
				Log.Info("");
				return true;
			}
			else
			{
				Log.Error("");
				return false;
			}
        }

        #endregion NetworkInterface

        #region NotificationQueue

        /// <summary>
        /// The count is read under the same lock as the enqueue, so exactly one caller sees 1 for
        /// each empty-to-non-empty transition. For example, three callbacks arriving while a worker
        /// is busy get 2, 3 and 4 and simply return.
        /// </summary>
        private int EnqueueNotificationInfo(Notification notification, int param1, int param2)
        {
            lock (_notificationQueue)
            {
                _notificationQueue.Enqueue(Tuple.Create(notification, param1, param2));
                return _notificationQueue.Count;
            }
        }

        /// <summary>
        /// The entry is only peeked, not removed, so the queue stays non-empty while its handlers
        /// run. The lock is released before the out values are filled, which is sound because only
        /// the worker removes entries. On an empty queue all outputs are zeroed and false ends the
        /// worker loop.
        /// </summary>
        private bool PeekNotificationInfo(out Notification notification, out int param1, out int param2)
        {
            Tuple<Notification, int, int> tuple = null;

            lock (_notificationQueue)
            {
                if (_notificationQueue.Count > 0)
                {
                    tuple = _notificationQueue.Peek();
                }
            }

            if (tuple != null)
            {
                notification = tuple.Item1;
                param1       = tuple.Item2;
                param2       = tuple.Item3;

                return true;
            }
            else
            {
                notification = 0;
                param1       = 0;
                param2       = 0;

                return false;
            }
        }

        /// <summary>
        /// The Count check keeps Dequeue from throwing on an empty queue. The worker calls this
        /// while already holding the same lock, which works because a Monitor lock can be
        /// re-entered by the thread that holds it.
        /// </summary>
        private void DequeueAndRemoveNotificationInfo()
        {
            lock (_notificationQueue)
            {
                if (_notificationQueue.Count > 0)
                {
                    _notificationQueue.Dequeue();
                }
            }
        }

        #endregion NotificationQueue

        #region Private Method

        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        private void CoreDante_Callback(Notification eNotification, int Param1, int Param2)
        {
            // After Cleanup has cleared CoreDante, notifications are discarded rather than queued,
            // so no worker starts against a released core.
            if (CoreDante == null)
            {
                return;
            }

            // キューイングする
            int count = EnqueueNotificationInfo(eNotification, Param1, Param2);

            // ２個以上のメッセージがキューにある場合は、コールバック中なので、安全にリターンする
            if (count > 1)
            {
                // A count above 1 means a worker is already running and will reach this entry
                // after the earlier ones, so starting a second worker here would reorder events.
                return;
            }

            // 別スレッドで通知を発行する
            Task.Run(() =>
            {
                Notification nowNotification;
                int          nowParam1;
                int          nowParam2;

                // The loop ends when a dequeue leaves the queue empty. An entry added after that
                // gets count 1 and starts a new worker.
                while (PeekNotificationInfo(out nowNotification, out nowParam1, out nowParam2))
                {
                    try
                    {
                    // A notification code not listed below matches no case and raises nothing, but
                    // its entry is still dequeued after the switch.
                    switch (nowNotification)
                    {
                        case Notification.DanteHostDetect:
                            Log.InfoFormat("DanteHostDetect: {0}", nowParam1);
                            DanteHostDetect?.Invoke(this,
                                new DanteResultEventArgs { Result = nowParam1 });
                            break;

                        case Notification.DanteDeviceDetectBegin:
                            Log.InfoFormat("DanteDeviceDetectBegin: {0}", nowParam1);
                            DanteDeviceDetectBegin?.Invoke(this,
                                new DanteResultEventArgs { Result = nowParam1 });
                            break;

                        case Notification.DanteDeviceDetectEnd:
                            Log.InfoFormat("DanteDeviceDetectEnd: {0}", nowParam1);
                            DanteDeviceDetectEnd?.Invoke(this,
                                new DanteResultEventArgs { Result = nowParam1 });
                            break;

                        case Notification.DanteChSetBegin:
                            Log.InfoFormat("DanteChSetBegin: {0}", nowParam1);
                            DanteChSetBegin?.Invoke(this,
                                new DanteResultEventArgs { Result = nowParam1 });
                            break;

                        case Notification.DanteChSet:
                            Log.InfoFormat("DanteChSet: {0}", nowParam1);
                            DanteChSet?.Invoke(this,
                                new DanteResultEventArgs { Result = nowParam1 });
                            break;

                        case Notification.DanteChSetEnd:
                            Log.InfoFormat("DanteChSetEnd: {0}", nowParam1);
                            DanteChSetEnd?.Invoke(this,
                                new DanteResultEventArgs { Result = nowParam1 });
                            break;

                        case Notification.DanteStateChange:
                            // The cast is used only for the log text; a value with no matching
                            // enum name is printed as its number.
                            Log.InfoFormat("DanteState: {0}", ((DanteStateChangeType)nowParam1).ToString());
                            DanteStateChange?.Invoke(this,
                                new DanteResultEventArgs { Result = nowParam1 });
                            break;

                        case Notification.DanteGetAddress:
                            Log.InfoFormat("DanteGetAddress: {0}", nowParam1);
                            DanteGetAddress?.Invoke(this,
                                new DanteResultEventArgs { Result = nowParam1 });
                            break;

                        case Notification.DanteOnlineModeChange:
                            Log.InfoFormat("OnlineModeChange: {0}", nowParam1);
                            DanteOnlineModeChange?.Invoke(this,
                                new DanteResultEventArgs { Result = nowParam1 });
                            break;
                    }
                    }
                    catch (Exception ex)
                    {
                        // The failing notification's name is logged with the exception, and the
                        // loop goes on to dequeue that entry and process the next one.
                        Log.Error(nowNotification.ToString(), ex);
                    }

                    // Dequeuing only after the handlers return keeps the count above zero while
                    // they run. A handler that throws is logged and its entry is still dequeued.
                    // The empty check shares the lock with the dequeue, so a callback that sees
                    // count 1 never overlaps this worker.
                    lock (_notificationQueue)
                    {
                        DequeueAndRemoveNotificationInfo();
                        if (_notificationQueue.Count == 0)
                        {
                            break;
                        }
                    }
                }
            });
        }
        #endregion

        #region Private Field

        /// <summary>
        /// The queue object also serves as the lock for every access to it, from both the native
        /// callback and the worker.
        /// </summary>
        private readonly Queue<Tuple<Notification, int, int>> _notificationQueue;

        #endregion Private Field
    }
}
