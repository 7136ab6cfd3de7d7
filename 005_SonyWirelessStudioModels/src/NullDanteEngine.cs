/*
 * Inert IDante implementation that does no network work. Lifecycle and logger calls report
 * success. Detection, channel-set and interface-setting calls report failure. Queries return
 * empty, -1 or null values. The only behaviour with state is dante_ONLINE_MODE_SET, which records
 * the mode and raises DanteOnlineModeChange.
 */
using System;
using System.Threading.Tasks;

namespace Sony.WirelessStudio.Models
{
    class NullDanteEngine : IDante
    {
        /// <summary>
        /// Both Initialize overloads, Uninitialize and StartLogger return true without doing
        /// anything, so start-up can proceed.
        /// </summary>
        public bool Initialize()
        {
            return true;
        }

        public bool Initialize(object danteConfig)
        {
            return true;
        }
        public bool Uninitialize()
        {
            return true;
        }

        public bool StartLogger(string logFilePath, int logLevel)
        {
            return true;
        }

        public void EndLogger()
        {
        }

        /// <summary>
        /// Every detection and channel-set call returns false and raises none of the matching
        /// events.
        /// </summary>
        public bool dante_HOST_DETECT()
        {
            return false;
        }

        public bool dante_DEVICE_DETECT_BEGIN()
        {
            return false;
        }

        public bool dante_DEVICE_DETECT_END()
        {
            return false;
        }
        public bool dante_CH_SET_BEGIN()
        {
            return false;
        }

        public bool dante_CH_SET_END()
        {
            return false;
        }

        public bool dante_CH_SET(string danteName, int channelIndex)
        {
            return false;
        }

        public bool dante_DEVICE_NAME_CHECK(string danteName)
        {
            return false;
        }

        /// <summary>
        /// Starts offline, so a first call with false raises no event.
        /// </summary>
        private bool _online = false;
        public bool dante_ONLINE_MODE_SET(bool mode)
        {
            if(_online != mode)
            {
                _online = mode;
                // Fires only when the mode actually changes, with Result 1 for online and 0 for
                // offline. Task.Run raises it on a thread-pool thread, so handlers may run after
                // this method has already returned true.
                Task.Run(() => DanteOnlineModeChange?.Invoke(this, new DanteResultEventArgs() { Result = mode ? 1 : 0 }));
            }

            return true;
        }

        public string[] dante_get_CH_STATE()
        {
            return new string[] { string.Empty, "Unspecified" };
        }

        /// <summary>
        /// Returns -1 instead of a request id, and EndGetAddress returns null.
        /// </summary>
        public int BeginGetAddress(string danteName)
        {
            return -1;
        }

        public string EndGetAddress(int id)
        {
            return null;
        }

        public int GetMaxNumberOfNetworkInterfaces()
        {
            return 0;
        }

        public bool SetNetworkInterfaces(string[] netifs)
        {
            return false;
        }

        public string[] GetAvailableSharedNetworkInterfaces()
        {
            return new string[0];
        }

        public string[] GetSharedNetworkInterfaces()
        {
            return new string[0];
        }

        public bool SetSharedNetworkInterfaces(string[] netifs)
        {
            return false;
        }

        /// <summary>
        /// Apart from DanteOnlineModeChange, none of these events is raised in this class.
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
    }
}
