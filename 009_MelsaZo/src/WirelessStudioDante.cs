/*
 * Wraps a natively allocated proxy object in a disposable managed class, passing each public call
 * to a DanteProxyNative function along with the stored pointer. The pointer field is the only
 * state: it is null until Initialize allocates and constructs the proxy, and it returns to null
 * after Uninitialize or Dispose destructs and frees it. Every proxy-based method reads the field
 * once and returns a fixed default when it is null. Each method then calls GC.KeepAlive, so the
 * wrapper stays reachable until the native call has returned. The usage order the code supports is
 * Initialize, then the detection, channel, address and interface calls, then Uninitialize or
 * Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MelsaZo
{
    public class WirelessStudioDante : IDisposable
    {
        /// <summary>
        /// Owns the native proxy, and null means no proxy is held. Only the Initialize overloads
        /// set it, and only ReleaseProxy and Uninitialize clear it, each of them destructing the
        /// proxy before freeing it.
        /// </summary>
        private unsafe CWirelessStudioDanteProxy* m_pDanteProxy;

        public unsafe WirelessStudioDante()
            : base()
        {
            this.m_pDanteProxy = null;
        }

        private void Destroy()
        {
            this.ReleaseProxy();
        }

        /// <summary>
        /// With a null field this does nothing, so repeated releases are harmless. Otherwise it
        /// runs the native destructor, frees the memory with the same size 12 used by CreateProxy,
        /// and clears the field so later calls see no proxy.
        /// </summary>
        private unsafe void ReleaseProxy()
        {
            CWirelessStudioDanteProxy* proxy;
            CWirelessStudioDanteProxy* current = this.m_pDanteProxy;
            if (current != null)
            {
                proxy = current;
                // Destruct must come before Delete because the destructor runs on memory that is
                // still allocated.
                DanteProxyNative.Destruct(proxy);
                DanteProxyNative.Delete((void*)proxy, 12u);
                this.m_pDanteProxy = null;
            }
            // Keeps this instance reachable until the native work above has finished, a step
            // repeated in every method that touches native code.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Allocates 12 bytes natively and runs the native constructor on them. If New returns
        /// null, no constructor runs and the method returns null.
        /// </summary>
        private static unsafe CWirelessStudioDanteProxy* CreateProxy()
        {
            CWirelessStudioDanteProxy* memory = (CWirelessStudioDanteProxy*)DanteProxyNative.New(12u);
            CWirelessStudioDanteProxy* proxy;
            bool constructed = false;
            try
            {
                if (memory != null)
                {
                    proxy = DanteProxyNative.Construct(memory);
                }
                else
                {
                    proxy = null;
                }
                constructed = true;
            }
            finally
            {
                // If Construct throws, constructed stays false, and the raw memory is freed here
                // before the exception propagates. The null-memory path also sets constructed, so
                // Delete is never reached with null.
                if (!constructed)
                {
                    DanteProxyNative.Delete((void*)memory, 12u);
                }
            }
            return proxy;
        }

        /// <summary>
        /// Returns false without touching anything when a proxy is already held, so it never
        /// overwrites or leaks one. The proxy is stored before native initialization runs, so if
        /// that returns false the field still holds it. Further Initialize calls then return false
        /// until Uninitialize releases it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Initialize(DanteControlConfig danteConfig)
        {
            if (this.m_pDanteProxy != null)
            {
                return false;
            }
            CWirelessStudioDanteProxy* proxy = CreateProxy();
            this.m_pDanteProxy = proxy;
            bool result = DanteProxyNative.Initialize(proxy, danteConfig);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same flow as the overload above, but with a freshly built default DanteControlConfig. It
        /// passes the field, which holds the same pointer as the local.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Initialize()
        {
            if (this.m_pDanteProxy != null)
            {
                return false;
            }
            CWirelessStudioDanteProxy* proxy = CreateProxy();
            this.m_pDanteProxy = proxy;
            DanteControlConfig danteControlConfig = new DanteControlConfig();
            bool result = DanteProxyNative.Initialize(this.m_pDanteProxy, danteControlConfig);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Releases the proxy exactly as ReleaseProxy does. It always returns true, even when
        /// nothing was held, so the result does not show whether a proxy existed; a second call
        /// finds null and only returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Uninitialize()
        {
            CWirelessStudioDanteProxy* proxy;
            CWirelessStudioDanteProxy* current = this.m_pDanteProxy;
            if (current != null)
            {
                proxy = current;
                DanteProxyNative.Destruct(proxy);
                DanteProxyNative.Delete((void*)proxy, 12u);
                this.m_pDanteProxy = null;
            }
            GC.KeepAlive(this);
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool StartLogger(string logFilePath, int logLevel)
        {
            // Like EndLogger, does not use the proxy, so the log can start before Initialize.
            bool result = DanteProxyNative.StartLogger(logFilePath, logLevel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Pairs with StartLogger and, like it, works without a proxy.
        /// </summary>
        public void EndLogger()
        {
            DanteProxyNative.EndLogger();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns false when no proxy is held, so false can mean either not initialized or a
        /// native failure; every bool forwarder below follows this pattern.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dante_HOST_DETECT()
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.HostDetect(proxy);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The wrapper records nothing about detection, so END is forwarded whether or not BEGIN
        /// was called. Any ordering between the two is left to the caller and the native side.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dante_DEVICE_DETECT_BEGIN()
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.DeviceDetectBegin(proxy);
            }
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dante_DEVICE_DETECT_END()
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.DeviceDetectEnd(proxy);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// BEGIN, SET and END are forwarded independently, with no sequence state in the wrapper.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dante_CH_SET_BEGIN()
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.ChannelSetBegin(proxy);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The name and channel go to the native call unchanged, and no null check happens here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dante_CH_SET(string danteName, TypeOfChannel channel)
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.ChannelSet(proxy, danteName, channel);
            }
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dante_CH_SET_END()
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.ChannelSetEnd(proxy);
            }
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dante_DEVICE_NAME_CHECK(string danteName)
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.DeviceNameCheck(proxy, danteName);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The mode is marshalled as a one-byte bool, matching the return values.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dante_ONLINE_MODE_SET([MarshalAs(UnmanagedType.U1)] bool mode)
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.OnlineModeSet(proxy, mode);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null when no proxy is held, unlike the interface getters below, which return an
        /// empty array; callers must check for null.
        /// </summary>
        public unsafe string[] dante_get_CH_STATE()
        {
            string[] strArrays = null;
            CWirelessStudioDanteProxy* mDanteProxy = this.m_pDanteProxy;
            if (mDanteProxy != null)
            {
                strArrays = DanteProxyNative.GetChannelState(mDanteProxy);
            }
            GC.KeepAlive(this);
            return strArrays;
        }

        /// <summary>
        /// Returns -1 when no proxy is held. The returned id is what EndGetAddress expects. For
        /// example, without Initialize, BeginGetAddress gives -1 and EndGetAddress(-1) gives null.
        /// </summary>
        public unsafe int BeginGetAddress(string danteName)
        {
            int num = -1;
            CWirelessStudioDanteProxy* mDanteProxy = this.m_pDanteProxy;
            if (mDanteProxy != null)
            {
                num = DanteProxyNative.BeginGetAddress(mDanteProxy, danteName);
            }
            GC.KeepAlive(this);
            return num;
        }

        public unsafe string EndGetAddress(int id)
        {
            string address = null;
            CWirelessStudioDanteProxy* mDanteProxy = this.m_pDanteProxy;
            if (mDanteProxy != null)
            {
                address = DanteProxyNative.EndGetAddress(mDanteProxy, id);
            }
            GC.KeepAlive(this);
            return address;
        }

        /// <summary>
        /// Returns 0 when no proxy is held.
        /// </summary>
        public unsafe int GetMaxNumberOfNetworkInterfaces()
        {
            int num = 0;
            CWirelessStudioDanteProxy* mDanteProxy = this.m_pDanteProxy;
            if (mDanteProxy != null)
            {
                num = DanteProxyNative.GetMaxNumberOfNetworkInterfaces(mDanteProxy);
            }
            GC.KeepAlive(this);
            return num;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetNetworkInterfaces(string[] netifs)
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.SetNetworkInterfaces(proxy, netifs);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns an empty array rather than null when no proxy is held, so callers can iterate
        /// the result directly.
        /// </summary>
        public unsafe string[] GetAvailableSharedNetworkInterfaces()
        {
            string[] strArrays;
            CWirelessStudioDanteProxy* mDanteProxy = this.m_pDanteProxy;
            if (mDanteProxy == null)
            {
                strArrays = new string[0];
            }
            else
            {
                strArrays = DanteProxyNative.GetAvailableSharedNetworkInterfaces(mDanteProxy);
            }
            GC.KeepAlive(this);
            return strArrays;
        }

        public unsafe string[] GetSharedNetworkInterfaces()
        {
            string[] strArrays;
            CWirelessStudioDanteProxy* mDanteProxy = this.m_pDanteProxy;
            if (mDanteProxy == null)
            {
                strArrays = new string[0];
            }
            else
            {
                strArrays = DanteProxyNative.GetSharedNetworkInterfaces(mDanteProxy);
            }
            GC.KeepAlive(this);
            return strArrays;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetSharedNetworkInterfaces(string[] netifs)
        {
            CWirelessStudioDanteProxy* proxy;
            bool result = false;
            proxy = this.m_pDanteProxy;
            if (proxy != null)
            {
                result = DanteProxyNative.SetSharedNetworkInterfaces(proxy, netifs);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Both branches end in ReleaseProxy, the disposing branch by way of Destroy, so the flag
        /// only chooses the route and the native proxy is released either way.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Destroy();
            }
            else
            {
                this.ReleaseProxy();
            }
        }

        /// <summary>
        /// Suppresses finalization after releasing, so the garbage collector does not finalize an
        /// object whose native proxy is already gone.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
