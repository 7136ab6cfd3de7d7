/*
 * Wraps one native engine proxy in a disposable managed class. The instance owns the raw pointer
 * m_pEngineProxy: Initialize allocates and starts it, and Uninitialize or Dispose destructs and
 * frees it. Every other engine method reads that pointer once, forwards its arguments unchanged to
 * the matching Module1 proxy function and returns the result. When no proxy is held, these methods
 * skip native code and return a fixed default: false, null, NO_FUNCTION or DWLUnknown. Engine
 * calls must come after Initialize and before Uninitialize or Dispose, and an uninitialized
 * instance can be initialized again. StartLogger and EndLogger alone ignore the pointer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace GalsaVo
{
    /// <summary>
    /// Holds at most one native proxy at a time. Its lifetime runs from a CreateProxy call inside
    /// Initialize to the Destruct-and-delete pair shared by Uninitialize and DisposeNative. A false
    /// or null result from any wrapper method can mean either that no proxy is held or that the
    /// native call itself reported failure, and the return value alone does not tell the two apart.
    /// </summary>
    public class WirelessStudioEngine : IDisposable
    {
        /// <summary>
        /// Null whenever no engine exists: before Initialize, after Uninitialize or Dispose, and
        /// after a CreateProxy that returned null. Each pass-through method copies it into a local
        /// first, so the null check and the native call use the same pointer value.
        /// </summary>
        private unsafe CWirelessStudioEngineProxy* m_pEngineProxy;

        /// <summary>
        /// Construction allocates nothing; no native memory is held until Initialize creates the
        /// proxy.
        /// </summary>
        public unsafe WirelessStudioEngine()
        {
            // Starting from null lets the held-proxy guard in Initialize pass on the first call.
            // It also makes Dispose on a never-initialized instance find nothing to free.
            m_pEngineProxy = null;
        }

        /// <summary>
        /// Public dispose entry. It releases the proxy through the virtual Dispose(true), then
        /// tells the collector that finalization is not needed for this instance.
        /// </summary>
        public void Dispose()
        {
            // Goes through the virtual overload so a subclass override can release its own
            // resources around the release of the proxy done here.
            this.Dispose(true);
            // Reached only after Dispose(true) returns normally; if that call throws,
            // SuppressFinalize is not called.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The managed path has no managed fields of its own to release, so it only frees the
        /// native proxy. As a result, both values of the disposing flag end in the same teardown.
        /// </summary>
        private void DisposeManaged() => this.DisposeNative();

        /// <summary>
        /// Releases the proxy in the same order as Uninitialize: the native destructor first, then
        /// the raw 12-byte block. Clearing the field afterwards means a repeated call finds null
        /// and skips both steps. Disposing twice, or disposing after Uninitialize, therefore never
        /// frees the block a second time.
        /// </summary>
        private unsafe void DisposeNative()
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            if (engineProxy != null)
            {
                // Destruct has to run while the block is still allocated; swapping this call with
                // the delete below would run the destructor on freed memory.
                Module1.Proxy_Destruct(engineProxy);
                // This size must equal the 12 bytes passed to Module1.@new in CreateProxy; if the
                // proxy layout changes, change both numbers and the one in Uninitialize together.
                Module1.delete(engineProxy, 12U);
                // Nulling the field turns every later pass-through call into its no-engine default
                // instead of a call through a freed pointer.
                m_pEngineProxy = null;
            }
            // Keeps this instance reachable until the native teardown has finished, so the
            // collector cannot treat it as dead while the pointer read from its field is still in
            // use.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Allocates and constructs the proxy, as the Dante wrapper does. If Construct throws, the raw
        /// block is freed before the exception leaves.
        /// </summary>
        private static unsafe CWirelessStudioEngineProxy* CreateProxy()
        {
            // Raw allocation only; the block is not a usable proxy until Proxy_Construct has run
            // on it. If the allocator returns null, construction is skipped and null is returned.
            CWirelessStudioEngineProxy* memory = (CWirelessStudioEngineProxy*)Module1.@new(12U);
            CWirelessStudioEngineProxy* proxy;
            // Stays false only when Proxy_Construct throws. That is the one case where this
            // method, not a caller, must free the block.
            bool constructed = false;
            try
            {
                // The value returned by Proxy_Construct, not the raw block address, becomes the
                // proxy pointer that the caller stores and later destructs and deletes.
                proxy = memory != null ? Module1.Proxy_Construct(memory) : null;
                // Also set on the null-allocation path, where there is no block for the finally
                // clause to free.
                constructed = true;
            }
            finally
            {
                // On success, ownership passes to the caller, which stores the pointer in
                // m_pEngineProxy. From then on, only the Destruct-and-delete pair in Uninitialize
                // or DisposeNative releases it.
                if (!constructed)
                    Module1.delete(memory, 12U);
            }
            // Null here means the allocation returned null; Initialize then stores null and
            // reports false.
            return proxy;
        }

        /// <summary>
        /// Creates the proxy and starts the engine with the default polling settings. A second call
        /// while a proxy is held is refused; call Uninitialize first.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Initialize(TypeOfLocation eLocation, string strDeviceConfigFolder)
        {
            // A new PollingConfig is created on every call, so this overload starts the engine
            // with whatever that type's parameterless constructor sets, never with settings from
            // an earlier call.
            return this.Initialize(eLocation, strDeviceConfigFolder, new PollingConfig());
        }

        /// <summary>
        /// The proxy is stored before the engine starts, so a failed start still leaves it held until
        /// Uninitialize, as in the Dante wrapper.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Initialize(
            TypeOfLocation eLocation,
            string strDeviceConfigFolder,
            PollingConfig pollingConfig)
        {
            // Guard against a second initialization. The held proxy is left untouched and false is
            // returned, the same value a failed start gives, so a caller wanting a restart must
            // call Uninitialize first.
            if (m_pEngineProxy != null)
                return false;
            // CreateProxy either returns a constructed proxy or returns null after a failed
            // allocation. Otherwise it lets an exception from Proxy_Construct escape after freeing
            // the block; in that case the field below is never assigned and stays null.
            CWirelessStudioEngineProxy* engineProxy = CreateProxy();
            // If Proxy_Initialize throws, the field already holds the proxy at that point, so a
            // later Uninitialize or Dispose still releases it.
            m_pEngineProxy = engineProxy;
            bool result = false;
            // With a null proxy the native start is skipped, false is returned and the field stays
            // null, so another Initialize call may try again.
            if (engineProxy != null)
                result = Module1.Proxy_Initialize(engineProxy, eLocation, strDeviceConfigFolder, pollingConfig);
            // Keeps the wrapper reachable until Proxy_Initialize has returned; every engine method
            // below ends with the same call for the same reason.
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Always returns true, whether or not a proxy was held, so the result cannot show whether
        /// an engine existed. A repeated call finds null and does nothing.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Uninitialize()
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            if (engineProxy != null)
            {
                // Same teardown sequence as DisposeNative; keep the two in step if either changes,
                // including the 12-byte size.
                Module1.Proxy_Destruct(engineProxy);
                Module1.delete(engineProxy, 12U);
                // After this, Initialize may create a new proxy on the same instance.
                m_pEngineProxy = null;
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Forwards bStartMonitoring unchanged. The flag and the result each cross as a single byte
        /// because of the U1 marshalling attributes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool OnLine([MarshalAs(UnmanagedType.U1)] bool bStartMonitoring)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            // False default for the no-engine path.
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_OnLine(engineProxy, bStartMonitoring);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes no arguments and, like OnLine, returns false before Initialize or after
        /// Uninitialize without reaching native code.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool OffLine()
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_OffLine(engineProxy);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// findParam is passed through as is. This method does not check it for null, so how a null
        /// parameter is handled is up to Proxy_DetectDevice.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DetectDevice(DeviceFinderParam findParam)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_DetectDevice(engineProxy, findParam);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Two overloads share this name: this one takes an existing device handle, the other takes
        /// a device type, a model and an address string. Each forwards to its own overload of
        /// Proxy_RegisterDevice and returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool RegisterDevice(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_RegisterDevice(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// strIpAddress is forwarded exactly as the caller gave it; no parsing or format check
        /// happens in this wrapper.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool RegisterDevice(TypeOfDevice eDeviceType, TypeOfModel eModelType, string strIpAddress)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_RegisterDevice(engineProxy, eDeviceType, eModelType, strIpAddress);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes the same uint handle as the other device methods. A handle that was never
        /// registered still reaches the native side unchanged, because this wrapper keeps no list
        /// of handles.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool UnregisterDevice(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_UnregisterDevice(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null when no engine is held, and otherwise whatever Proxy_GetDevice returns, so
        /// a null result does not by itself show which case occurred.
        /// </summary>
        public unsafe WseDevice GetDevice(uint unDeviceHandle)
        {
            WseDevice device = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                device = Module1.Proxy_GetDevice(studioEngineProxyPtr, unDeviceHandle);
            GC.KeepAlive(this);
            return device;
        }

        /// <summary>
        /// Like GetDevice, the returned reference comes straight from the native proxy call; this
        /// wrapper neither copies it nor caches it between calls.
        /// </summary>
        public unsafe DeviceUpdateInfomation GetDeviceUpdateInfo(uint unDeviceHandle)
        {
            DeviceUpdateInfomation updateInfomation = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                updateInfomation = Module1.Proxy_GetDeviceUpdateInfo(studioEngineProxyPtr, unDeviceHandle);
            GC.KeepAlive(this);
            return updateInfomation;
        }

        /// <summary>
        /// Paired by handle with EndMonitor below. This wrapper keeps no record of which handles
        /// are being monitored, so unbalanced start and end calls go straight to the native side.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StartMonitor(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_StartMonitor(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns false without an engine, even for a handle that was being monitored before
        /// Uninitialize.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool EndMonitor(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_EndMonitor(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// eModelType is the same TypeOfModel enum taken by the type-model-address overload of
        /// RegisterDevice.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ChangeModel(uint unDeviceHandle, TypeOfModel eModelType)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_ChangeModel(engineProxy, unDeviceHandle, eModelType);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The new address string is forwarded unchecked, as in the RegisterDevice overload that
        /// takes an address.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ChangeIpAddress(uint unDeviceHandle, string strIpAddress)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_ChangeIpAddress(engineProxy, unDeviceHandle, strIpAddress);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Only the handle is forwarded; retry counts or timeouts set through
        /// device_SetConnectionConfig are not read by this wrapper method.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool TryToReconnect(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_TryToReconnect(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns false without an engine. In that state nothing is sent, and the native side
        /// never receives a disconnect for this handle.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Disconnect(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_Disconnect(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards only the handle; the PollingConfig given to Initialize is not read or passed
        /// again by this wrapper method.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ExecutePolling(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_ExecutePolling(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// unHandleOfPB selects the target device, and listReceiver is forwarded whole with no
        /// per-item check in this wrapper.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetReceiverToPB(uint unHandleOfPB, MountedReceiverList listReceiver)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_SetReceiverToPB(engineProxy, unHandleOfPB, listReceiver);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// nIndexOfReceiver is a signed int and is not range-checked here, so negative or too-large
        /// indexes reach the native call unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_RemoveReceiverAt(uint unHandleOfPB, int nIndexOfReceiver)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_RemoveReceiverAt(engineProxy, unHandleOfPB, nIndexOfReceiver);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// dFrequencyAsMHz goes through as a double without rounding or range check; for example,
        /// 600.125 reaches the native call exactly as given.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetReceiveChannelFrequency(
            uint unHandleOfDWR,
            TypeOfChannel eChannel,
            double dFrequencyAsMHz)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_SetReceiveChannelFrequency(engineProxy, unHandleOfDWR, eChannel, dFrequencyAsMHz);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The dwr_get_ readers all take a device handle and a channel and return the native object
        /// unchanged, or null when no engine is held.
        /// </summary>
        public unsafe SecureKeyStat dwr_get_SECURE_KEY_STATUS(
            uint unDeviceHandle,
            TypeOfChannel eChannel)
        {
            SecureKeyStat secureKeyStatus = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                secureKeyStatus = Module1.Proxy_dwr_get_SECURE_KEY_STATUS(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return secureKeyStatus;
        }

        /// <summary>
        /// Null, not an empty array, is the no-engine result, so a caller looping over the list
        /// must check for null first.
        /// </summary>
        public unsafe string[] dwr_get_PAIRING_LIST(uint unDeviceHandle, TypeOfChannel eChannel)
        {
            string[] strArray = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                strArray = Module1.Proxy_dwr_get_PAIRING_LIST(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return strArray;
        }

        /// <summary>
        /// Returns the same DwtInformation type that the dwr_DWT_INFORMATION setter further down
        /// accepts.
        /// </summary>
        public unsafe DwtInformation dwr_get_DWT_INFORMATION(
            uint unDeviceHandle,
            TypeOfChannel eChannel)
        {
            DwtInformation dwtInformation = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                dwtInformation = Module1.Proxy_dwr_get_DWT_INFORMATION(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return dwtInformation;
        }

        /// <summary>
        /// This status reader and dwr_SEND_GP_CH_TO_TX are separate calls. This wrapper does not
        /// link them, so any ordering between the two is left to the caller.
        /// </summary>
        public unsafe GPCHtoTX dwr_get_GP_CH_TO_TX_STATUS(
            uint unDeviceHandle,
            TypeOfChannel eChannel)
        {
            GPCHtoTX gpchtoTxStatus = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                gpchtoTxStatus = Module1.Proxy_dwr_get_GP_CH_TO_TX_STATUS(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return gpchtoTxStatus;
        }

        /// <summary>
        /// Shares its result type with dwr_get_STATUS_FOR_SEARCH_TX; null marks the no-engine case
        /// here as well.
        /// </summary>
        public unsafe DWTCommandStatus dwr_get_CODEC_MODE_TO_TX_STATUS(
            uint unDeviceHandle,
            TypeOfChannel eChannel)
        {
            DWTCommandStatus codecModeToTxStatus = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                codecModeToTxStatus = Module1.Proxy_dwr_get_CODEC_MODE_TO_TX_STATUS(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return codecModeToTxStatus;
        }

        /// <summary>
        /// Unlike the object-returning getters, this returns an enum, so the no-engine case is
        /// marked by a sentinel value instead of null. Compare against that value; do not test for
        /// null.
        /// </summary>
        public unsafe TypeOfTxLock dwr_get_TX_LOCK(uint unDeviceHandle, TypeOfChannel eChannel)
        {
            // NO_FUNCTION (255) is the no-engine result.
            TypeOfTxLock txLock = TypeOfTxLock.NO_FUNCTION;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                txLock = Module1.Proxy_dwr_get_TX_LOCK(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return txLock;
        }

        /// <summary>
        /// Takes the same handle and channel pair as dwr_SEARCH_TX and returns null when no engine
        /// is held.
        /// </summary>
        public unsafe DWTCommandStatus dwr_get_STATUS_FOR_SEARCH_TX(
            uint unDeviceHandle,
            TypeOfChannel eChannel)
        {
            DWTCommandStatus searchTxStatus = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                searchTxStatus = Module1.Proxy_dwr_get_STATUS_FOR_SEARCH_TX(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return searchTxStatus;
        }

        /// <summary>
        /// Message logging goes through the proxy, so unlike StartLogger it needs an initialized
        /// engine and returns false before Initialize.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AddMessageLog(MessageLogItem item)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_AddMessageLog(engineProxy, item);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Folder and title strings go to the native side unchecked; with no engine nothing is
        /// created and false is returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool InitializeMessageLog(string strLogFolder, string strLogTitle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_InitializeMessageLog(engineProxy, strLogFolder, strLogTitle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns false without an engine, in which case the new folder is not remembered anywhere
        /// in this wrapper.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ChangeMessageLogOutputFolder(string strNewFolder)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_ChangeMessageLogOutputFolder(engineProxy, strNewFolder);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The gr_ start and stop methods take no device handle, so each call is made on the engine
        /// as a whole, not on one device.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_StartDWRStatusRecorder()
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_StartDWRStatusRecorder(engineProxy);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// No check here that the recorder was started; a stop without a start is forwarded like
        /// any other call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_StopDWRStatusRecorder()
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_StopDWRStatusRecorder(engineProxy);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// In the time-range overload, timeFrom is typed as ValueType, so any value type can be
        /// boxed and passed. How it and unDurationSec are read is left to the native call.
        /// </summary>
        public unsafe SRDFormatData gr_GetDWRStatusLog(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            ValueType timeFrom,
            uint unDurationSec)
        {
            SRDFormatData srdFormatData = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                srdFormatData = Module1.Proxy_gr_GetDWRStatusLog(studioEngineProxyPtr, unDeviceHandle, eChannel, timeFrom, unDurationSec);
            GC.KeepAlive(this);
            return srdFormatData;
        }

        /// <summary>
        /// In this overload no time window is given; bClear is forwarded as a single byte together
        /// with the handle and channel.
        /// </summary>
        public unsafe SRDFormatData gr_GetDWRStatusLog(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            [MarshalAs(UnmanagedType.U1)] bool bClear)
        {
            SRDFormatData srdFormatData = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                srdFormatData = Module1.Proxy_gr_GetDWRStatusLog(studioEngineProxyPtr, unDeviceHandle, eChannel, bClear);
            GC.KeepAlive(this);
            return srdFormatData;
        }

        /// <summary>
        /// Takes no arguments and returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_CancelDWRStatusLog()
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_CancelDWRStatusLog(engineProxy);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Two overloads share this name: this one takes a device handle, and the one below takes
        /// no arguments and reaches a separate parameterless Proxy_gr_ClearDWRStatusLog.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_ClearDWRStatusLog(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_ClearDWRStatusLog(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Parameterless form of the clear call; returns false before Initialize.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_ClearDWRStatusLog()
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_ClearDWRStatusLog(engineProxy);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Adds one SRDAlert for a handle and channel; gr_RemoveAlert and gr_SetAlert work on the
        /// same handle-and-channel pair.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_AddAlert(uint unDeviceHandle, TypeOfChannel eChannel, SRDAlert alert)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_AddAlert(engineProxy, unDeviceHandle, eChannel, alert);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// index and count are signed ints passed unchecked. For example, index 2 with count 3
        /// reaches the native call as those two numbers, and any range check happens there.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_RemoveAlert(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            int index,
            int count)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_RemoveAlert(engineProxy, unDeviceHandle, eChannel, index, count);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// listAlert is the caller's List&lt;SRDAlert&gt;, forwarded as a reference; a null list is
        /// not rejected by this wrapper.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_SetAlert(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            List<SRDAlert> listAlert)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_SetAlert(engineProxy, unDeviceHandle, eChannel, listAlert);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// bMarkAll comes first in this signature, before the handle and channel, and crosses as
        /// one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_SetMark(
            [MarshalAs(UnmanagedType.U1)] bool bMarkAll,
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            List<SRDMark> listMark)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_SetMark(engineProxy, bMarkAll, unDeviceHandle, eChannel, listMark);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The setting object is forwarded unchanged and is not stored on the managed side.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_SetAutoSaveSetting(SRDSaveSetting setting)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_SetAutoSaveSetting(engineProxy, setting);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Suspend and resume take no arguments and keep no count here. Two suspends followed by
        /// one resume reach the native side as exactly those three calls.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_SuspendAutoSave()
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_SuspendAutoSave(engineProxy);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns false without an engine, so a suspend made before Uninitialize cannot be undone
        /// through this method afterwards.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_ResumeAutoSave()
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_ResumeAutoSave(engineProxy);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes a folder path, whereas gr_SaveSRDFile below takes a file path plus the data to
        /// write.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_SaveAsSRDFile(string strFolderPath)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_SaveAsSRDFile(engineProxy, strFolderPath);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null when no engine is held, even if the file exists, because reading happens
        /// only inside the native call.
        /// </summary>
        public unsafe SRDFormatData gr_LoadSRDFile(string strFilePath)
        {
            SRDFormatData srdFormatData = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                srdFormatData = Module1.Proxy_gr_LoadSRDFile(studioEngineProxyPtr, strFilePath);
            GC.KeepAlive(this);
            return srdFormatData;
        }

        /// <summary>
        /// File path first, then data; the DWL2, CPA and SCDAT savers further down use the reverse
        /// order.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool gr_SaveSRDFile(string strFilePath, SRDFormatData srdFormatData)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_gr_SaveSRDFile(engineProxy, strFilePath, srdFormatData);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The dwr_ setters send one receiver setting per call. Each takes the device handle first
        /// and returns the native result, or false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_DESTINATION(uint unDeviceHandle, TypeOfDestination eTypeOfDestination)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_DESTINATION(engineProxy, unDeviceHandle, eTypeOfDestination);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// rAck is passed by reference to the native call. When no engine is held it keeps the
        /// value the caller set, so set it before the call instead of relying on a write.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_BAND_SELECT(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfBandCode eTypeOfBandCode,
            ref bool rAck)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_BAND_SELECT(engineProxy, unDeviceHandle, eChannel, eTypeOfBandCode, ref rAck);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Both a and b are TypeOfAntAtt and are forwarded in that order; pb_ANT_ATT further down
        /// takes the same pair.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_ANT_ATT(uint unDeviceHandle, TypeOfAntAtt a, TypeOfAntAtt b)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_ANT_ATT(engineProxy, unDeviceHandle, a, b);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// One enum value per call; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_ANT_DC_OUTPUT(uint unDeviceHandle, TypeOfAntDcOut eTypeOfAntDcOut)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_ANT_DC_OUTPUT(engineProxy, unDeviceHandle, eTypeOfAntDcOut);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Shares its enum with pb_WORD_SYNC_SOURCE, but the two forward to different proxy
        /// functions.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_WORD_SYNC_SOURCE(
            uint unDeviceHandle,
            TypeOfWordSyncSource eTypeOfWordSyncSource)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_WORD_SYNC_SOURCE(engineProxy, unDeviceHandle, eTypeOfWordSyncSource);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// strName is forwarded as given; no length or character check is made here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_RECEIVER_NAME(uint unDeviceHandle, string strName)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_RECEIVER_NAME(engineProxy, unDeviceHandle, strName);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// bON crosses as a single byte because of its U1 marshalling.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_DELAY_ADJUST(
            uint unDeviceHandle,
            [MarshalAs(UnmanagedType.U1)] bool bON)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_DELAY_ADJUST(engineProxy, unDeviceHandle, bON);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes the same AlertFunctionSetting type as pb_ALERT_FUNCTION_SETTING, which forwards to
        /// a different proxy function.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_ALERT_FUNCTION_SETTING(
            uint unDeviceHandle,
            AlertFunctionSetting afs)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_ALERT_FUNCTION_SETTING(engineProxy, unDeviceHandle, afs);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Like dwr_BAND_SELECT, it reports through rAck by reference, but it takes no channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_BAND_BLOCK_SELECT(
            uint unDeviceHandle,
            TypeOfBandBlockCode eTypeOfBandBlockCode,
            ref bool rAck)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_BAND_BLOCK_SELECT(engineProxy, unDeviceHandle, eTypeOfBandBlockCode, ref rAck);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Shares its enum with pb_QL_SENSITIVITY; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_QL_SENSITIVITY(
            uint unDeviceHandle,
            TypeOfQL_Sensitivity eTypeOfQL_Sensitivity)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_QL_SENSITIVITY(engineProxy, unDeviceHandle, eTypeOfQL_Sensitivity);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// btGP is a byte (0 to 255) and wCH a ushort (0 to 65535). These types bound what can be
        /// sent, but no narrower range is applied here, and rAck behaves as in dwr_BAND_SELECT.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_GP_CH(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfBandCode eTypeOfBandCode,
            byte btGP,
            ushort wCH,
            ref bool rAck)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_GP_CH(engineProxy, unDeviceHandle, eChannel, eTypeOfBandCode, btGP, wCH, ref rAck);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards the handle, channel and mode in that order.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_ENCRYPTION(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfEncryptionMode eTypeOfEncryptionMode)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_ENCRYPTION(engineProxy, unDeviceHandle, eChannel, eTypeOfEncryptionMode);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// strPassword is forwarded as the managed string; this wrapper keeps no copy of it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_PASSWORD(uint unDeviceHandle, TypeOfChannel eChannel, string strPassword)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_PASSWORD(engineProxy, unDeviceHandle, eChannel, strPassword);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// btSecureKey is passed as the caller's array; its length is not checked here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_SECURE_KEY(uint unDeviceHandle, TypeOfChannel eChannel, byte[] btSecureKey)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_SECURE_KEY(engineProxy, unDeviceHandle, eChannel, btSecureKey);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Shares Proxy_dwr_SECURE_KEY_USE_RF_REMOTE with the AES256 variant below. This one passes
        /// false as the fourth argument and the other passes true; bCancel follows unchanged in
        /// both.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_SECURE_KEY_USE_RF_REMOTE(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            [MarshalAs(UnmanagedType.U1)] bool bCancel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_SECURE_KEY_USE_RF_REMOTE(engineProxy, unDeviceHandle, eChannel, false, bCancel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Identical to the method above except for the true flag, so a change to one usually needs
        /// the same change in the other.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_SECURE_KEY_USE_RF_REMOTE_AES256(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            [MarshalAs(UnmanagedType.U1)] bool bCancel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_SECURE_KEY_USE_RF_REMOTE(engineProxy, unDeviceHandle, eChannel, true, bCancel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Shares its enum with pb_ANALOG_OUTPUT_LEVEL, which takes no channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_ANALOG_OUTPUT_LEVEL(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfAnalogOutputLevel eTypeOfAnalogOutputLevel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_ANALOG_OUTPUT_LEVEL(engineProxy, unDeviceHandle, eChannel, eTypeOfAnalogOutputLevel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The scan result is fetched by a separate call, dwr_CHANNEL_SCAN_CLEAR_SCAN_GetResult,
        /// with the same handle and channel. btRepeatCount, btBand and btGP are bytes forwarded in
        /// that order.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_CHANNEL_SCAN_CLEAR_SCAN(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            byte btRepeatCount,
            byte btBand,
            byte btGP)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_CHANNEL_SCAN_CLEAR_SCAN(engineProxy, unDeviceHandle, eChannel, btRepeatCount, btBand, btGP);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null without an engine. This wrapper does not wait for a scan to finish, so
        /// whether a result is ready is decided by the native call.
        /// </summary>
        public unsafe ChannelScanResult dwr_CHANNEL_SCAN_CLEAR_SCAN_GetResult(
            uint unDeviceHandle,
            TypeOfChannel eChannel)
        {
            ChannelScanResult clearScanGetResult = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                clearScanGetResult = Module1.Proxy_dwr_CHANNEL_SCAN_CLEAR_SCAN_GetResult(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return clearScanGetResult;
        }

        /// <summary>
        /// Same argument list as the clear scan, forwarded to its own proxy function.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_CHANNEL_SCAN_ACTIVE_SCAN(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            byte btRepeatCount,
            byte btBand,
            byte btGP)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_CHANNEL_SCAN_ACTIVE_SCAN(engineProxy, unDeviceHandle, eChannel, btRepeatCount, btBand, btGP);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Paired with the active scan above by handle and channel; null is the no-engine result.
        /// </summary>
        public unsafe ChannelScanResult dwr_CHANNEL_SCAN_ACTIVE_SCAN_GetResult(
            uint unDeviceHandle,
            TypeOfChannel eChannel)
        {
            ChannelScanResult activeScanGetResult = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                activeScanGetResult = Module1.Proxy_dwr_CHANNEL_SCAN_ACTIVE_SCAN_GetResult(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return activeScanGetResult;
        }

        /// <summary>
        /// Adds wStartCH and wEndCH to the clear-scan and active-scan arguments. The two are not
        /// compared here, so a start above the end reaches the native side as given.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_CHANNEL_SCAN_SPECTRUM_SCAN(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            byte btRepeatCount,
            byte btBand,
            byte btGP,
            ushort wStartCH,
            ushort wEndCH)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_CHANNEL_SCAN_SPECTRUM_SCAN(engineProxy, unDeviceHandle, eChannel, btRepeatCount, btBand, btGP, wStartCH, wEndCH);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Reads the spectrum scan result for the same handle and channel; returns null without an
        /// engine.
        /// </summary>
        public unsafe ChannelScanResult dwr_CHANNEL_SCAN_SPECTRUM_SCAN_GetResult(
            uint unDeviceHandle,
            TypeOfChannel eChannel)
        {
            ChannelScanResult spectrumScanGetResult = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                spectrumScanGetResult = Module1.Proxy_dwr_CHANNEL_SCAN_SPECTRUM_SCAN_GetResult(studioEngineProxyPtr, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return spectrumScanGetResult;
        }

        /// <summary>
        /// Takes band and group bytes but no repeat count or channel range.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_CHANNEL_SCAN_SCAN_STOP(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            byte btBand,
            byte btGP)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_CHANNEL_SCAN_SCAN_STOP(engineProxy, unDeviceHandle, eChannel, btBand, btGP);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards the handle, channel and attenuation enum unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_UNBAL_OUT_ATT(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfUnbalOutAtt eTypeUnbalOutAtt)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_UNBAL_OUT_ATT(engineProxy, unDeviceHandle, eChannel, eTypeUnbalOutAtt);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same guard-and-forward shape as the other channel setters.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_GROUND_LIFT(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfGroundLift eTypeGroundLift)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_GROUND_LIFT(engineProxy, unDeviceHandle, eChannel, eTypeGroundLift);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// This setter, dwr_SEND_CODEC_MODE_TO_TX and dwr_get_CODEC_MODE_TO_TX_STATUS are three
        /// independent calls with no ordering enforced here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_CODEC_MODE(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfCodecMode eTypeCodecMode)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_CODEC_MODE(engineProxy, unDeviceHandle, eChannel, eTypeCodecMode);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// btDigitalOutAndAnalogOut is one byte forwarded as is; any split into parts happens on
        /// the native side.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_AF_OUTPUT(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            byte btDigitalOutAndAnalogOut)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_AF_OUTPUT(engineProxy, unDeviceHandle, eChannel, btDigitalOutAndAnalogOut);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// One enum value per channel, forwarded unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_RF_REMOTE(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfRmSetting eTypeOfRmSetting)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_RF_REMOTE(engineProxy, unDeviceHandle, eChannel, eTypeOfRmSetting);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes a DwtInformation object, for instance one read through dwr_get_DWT_INFORMATION,
        /// and forwards it unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_DWT_INFORMATION(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            DwtInformation dwtInformation)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_DWT_INFORMATION(engineProxy, unDeviceHandle, eChannel, dwtInformation);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// btParingListIndex is a byte and is not range-checked here; strTxName is forwarded with
        /// it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_PAIRING_SELECT(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            byte btParingListIndex,
            string strTxName)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_PAIRING_SELECT(engineProxy, unDeviceHandle, eChannel, btParingListIndex, strTxName);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes only the handle and channel; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_PAIRING_COMPLE(uint unDeviceHandle, TypeOfChannel eChannel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_PAIRING_COMPLE(engineProxy, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards the power-save enum for one channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_POWER_SAVE(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfPowerSave eTypeOfPowerSave)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_POWER_SAVE(engineProxy, unDeviceHandle, eChannel, eTypeOfPowerSave);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// wPowerAsMW is a ushort, so any value from 0 to 65535 can be passed; no narrower limit is
        /// applied here, and eTypeOfRfPower is sent alongside it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_RF_POWER(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfRfPower eTypeOfRfPower,
            ushort wPowerAsMW)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_RF_POWER(engineProxy, unDeviceHandle, eChannel, eTypeOfRfPower, wPowerAsMW);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// chATT is a signed byte (-128 to 127) and bAudioPeak crosses as one byte; all five values
        /// are forwarded in order.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_INPUT_LEVEL(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfInputLevelStatus eTypeOfInputLevelStatus,
            [MarshalAs(UnmanagedType.U1)] bool bAudioPeak,
            sbyte chATT)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_INPUT_LEVEL(engineProxy, unDeviceHandle, eChannel, eTypeOfInputLevelStatus, bAudioPeak, chATT);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// wActualLCF is a ushort passed without range check.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_LCF(uint unDeviceHandle, TypeOfChannel eChannel, ushort wActualLCF)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_LCF(engineProxy, unDeviceHandle, eChannel, wActualLCF);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards the phantom-status enum for one channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_48V(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfPhantomStatus eTypeOfPhantomStatus)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_48V(engineProxy, unDeviceHandle, eChannel, eTypeOfPhantomStatus);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// chATT has the same sbyte range as in dwr_TX_INPUT_LEVEL.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_ATT(uint unDeviceHandle, TypeOfChannel eChannel, sbyte chATT)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_ATT(engineProxy, unDeviceHandle, eChannel, chATT);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// rAck is left as the caller set it when no engine is held, as with the other rAck
        /// methods.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_SEND_GP_CH_TO_TX(uint unDeviceHandle, TypeOfChannel eChannel, ref bool rAck)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_SEND_GP_CH_TO_TX(engineProxy, unDeviceHandle, eChannel, ref rAck);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes only the handle and channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_SEND_RF_FREQ_TO_RM_CPU(uint unDeviceHandle, TypeOfChannel eChannel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_SEND_RF_FREQ_TO_RM_CPU(engineProxy, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// strName is forwarded unchecked, like the receiver name in dwr_RECEIVER_NAME.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_NAME(uint unDeviceHandle, TypeOfChannel eChannel, string strName)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_NAME(engineProxy, unDeviceHandle, eChannel, strName);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Uses TypeOfInputLevelStatus, the same enum as dwr_TX_INPUT_LEVEL, without the peak and
        /// attenuation values.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_MIC_LINE_SEL(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfInputLevelStatus eTypeOfInputLevelStatus)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_MIC_LINE_SEL(engineProxy, unDeviceHandle, eChannel, eTypeOfInputLevelStatus);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes only the handle and channel; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_BATTERY_TIME_RESET(uint unDeviceHandle, TypeOfChannel eChannel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_BATTERY_TIME_RESET(engineProxy, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// bInternalSG crosses as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_INTERNAL_SG(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            [MarshalAs(UnmanagedType.U1)] bool bInternalSG)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_INTERNAL_SG(engineProxy, unDeviceHandle, eChannel, bInternalSG);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// bPowerSwLock crosses as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_POWER_SW_LOCK(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            [MarshalAs(UnmanagedType.U1)] bool bPowerSwLock)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_POWER_SW_LOCK(engineProxy, unDeviceHandle, eChannel, bPowerSwLock);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Separate from the dwr_CODEC_MODE setter; this wrapper does not call one from the other.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_SEND_CODEC_MODE_TO_TX(uint unDeviceHandle, TypeOfChannel eChannel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_SEND_CODEC_MODE_TO_TX(engineProxy, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// strID is forwarded as given.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_DANTE_ID(uint unDeviceHandle, string strID)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_DANTE_ID(engineProxy, unDeviceHandle, strID);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes no channel; rAck follows the same by-reference rule as the other acknowledged
        /// setters.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_DIVERSITY_SETTING(uint unDeviceHandle, TypeOfDiversitySetting eSetting, ref bool rAck)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_DIVERSITY_SETTING(engineProxy, unDeviceHandle, eSetting, ref rAck);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes four raw bytes instead of the two TypeOfAntAtt values of dwr_ANT_ATT, forwarded in
        /// a, b, c, d order.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_ANT_ATT_V2(
            uint unDeviceHandle,
            byte btANT_ATT_a,
            byte btANT_ATT_b,
            byte btANT_ATT_c,
            byte btANT_ATT_d)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_ANT_ATT_V2(engineProxy, unDeviceHandle, btANT_ATT_a, btANT_ATT_b, btANT_ATT_c, btANT_ATT_d);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards the monitoring-mode enum for the device.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_MONITORING_MODE(
            uint unDeviceHandle,
            TypeOfMonitoringMode eMode)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_MONITORING_MODE(engineProxy, unDeviceHandle, eMode);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// One enum value per call, with no channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_SUBOUT_SELECT(uint unDeviceHandle, TypeOfSuboutSelect eSelect)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_SUBOUT_SELECT(engineProxy, unDeviceHandle, eSelect);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// One enum value per call, with no channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_OUTPUT_SWAP(uint unDeviceHandle, TypeOfOutputSwap eSwap)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_OUTPUT_SWAP(engineProxy, unDeviceHandle, eSwap);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// One enum value per call, with no channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_RX_SETTING_LOCK(uint unDeviceHandle, TypeOfSettingLock eLock)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_RX_SETTING_LOCK(engineProxy, unDeviceHandle, eLock);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// btLevel is a raw byte passed without range check.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_MAIN_OUT_LEVEL(
            uint unDeviceHandle,
            TypeOfChannel eChanne,
            byte btLevel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_MAIN_OUT_LEVEL(engineProxy, unDeviceHandle, eChanne, btLevel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Its status is read through dwr_get_STATUS_FOR_SEARCH_TX with the same handle and
        /// channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_SEARCH_TX(uint unDeviceHandle, TypeOfChannel eChannel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_SEARCH_TX(engineProxy, unDeviceHandle, eChannel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards the battery display mode enum for one channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_BATTERY_DISPLAY(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfBatteryDisplayMode eMode)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_BATTERY_DISPLAY(engineProxy, unDeviceHandle, eChannel, eMode);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Setter counterpart of dwr_get_TX_LOCK. Whether the NO_FUNCTION value is accepted as
        /// input is left to the native call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_LOCK(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfTxLock eTxLock)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_LOCK(engineProxy, unDeviceHandle, eChannel, eTxLock);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards the transmitter type enum for one channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_TX_TYPE(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            TypeOfTransmitter eTypeOfTransmitter)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_TX_TYPE(engineProxy, unDeviceHandle, eChannel, eTypeOfTransmitter);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// strLabel is forwarded as given.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool dwr_CHANNEL_LABEL(uint unDeviceHandle, TypeOfChannel eChannel, string strLabel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_dwr_CHANNEL_LABEL(engineProxy, unDeviceHandle, eChannel, strLabel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns an array of PBSlotInfo or null; as with the other array results, null rather
        /// than an empty array marks the no-engine case.
        /// </summary>
        public unsafe PBSlotInfo[] get_pb_RECEIVER_IP_ADDRESS(uint unDeviceHandle)
        {
            PBSlotInfo[] receiverIpAddress = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                receiverIpAddress = Module1.Proxy_get_pb_RECEIVER_IP_ADDRESS(studioEngineProxyPtr, unDeviceHandle);
            GC.KeepAlive(this);
            return receiverIpAddress;
        }

        /// <summary>
        /// Takes only the handle; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_UpdateReceiverInfo(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_UpdateReceiverInfo(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same TypeOfAntAtt pair as dwr_ANT_ATT, forwarded to the pb_ proxy function.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_ANT_ATT(uint unDeviceHandle, TypeOfAntAtt a, TypeOfAntAtt b)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_ANT_ATT(engineProxy, unDeviceHandle, a, b);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same enum as dwr_ANT_DC_OUTPUT, forwarded to the pb_ proxy function.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_ANT_DC_OUTPUT(uint unDeviceHandle, TypeOfAntDcOut eTypeOfAntDcOut)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_ANT_DC_OUTPUT(engineProxy, unDeviceHandle, eTypeOfAntDcOut);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same enum as dwr_ANALOG_OUTPUT_LEVEL, but with no channel argument.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_ANALOG_OUTPUT_LEVEL(
            uint unDeviceHandle,
            TypeOfAnalogOutputLevel eTypeOfAnalogOutputLevel)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_ANALOG_OUTPUT_LEVEL(engineProxy, unDeviceHandle, eTypeOfAnalogOutputLevel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards the mode enum unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_AES_EBU_LVL_MIC(
            uint unDeviceHandle,
            TypeOfModeAESEBU eTypeOfModeAESEBU)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_AES_EBU_LVL_MIC(engineProxy, unDeviceHandle, eTypeOfModeAESEBU);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same enum as dwr_WORD_SYNC_SOURCE, forwarded to the pb_ proxy function.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_WORD_SYNC_SOURCE(
            uint unDeviceHandle,
            TypeOfWordSyncSource eTypeOfWordSyncSource)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_WORD_SYNC_SOURCE(engineProxy, unDeviceHandle, eTypeOfWordSyncSource);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Forwards the monitor-mode enum unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_HP_MONITOR_MODE(
            uint unDeviceHandle,
            TypeOfHpMonitorMode eTypeOfHpMonitorMode)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_HP_MONITOR_MODE(engineProxy, unDeviceHandle, eTypeOfHpMonitorMode);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// strName is forwarded as given.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_PB_NAME(uint unDeviceHandle, string strName)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_PB_NAME(engineProxy, unDeviceHandle, strName);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same AlertFunctionSetting type as dwr_ALERT_FUNCTION_SETTING, forwarded to the pb_ proxy
        /// function.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_ALERT_FUNCTION_SETTING(
            uint unDeviceHandle,
            AlertFunctionSetting afs)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_ALERT_FUNCTION_SETTING(engineProxy, unDeviceHandle, afs);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// btHpMonitorSettings is a raw byte; any meaning of its bits is handled natively.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_SELECT_MONITOR(uint unDeviceHandle, byte btHpMonitorSettings)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_SELECT_MONITOR(engineProxy, unDeviceHandle, btHpMonitorSettings);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same enum as dwr_QL_SENSITIVITY, forwarded to the pb_ proxy function.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool pb_QL_SENSITIVITY(uint unDeviceHandle, TypeOfQL_Sensitivity eTypeOfQL_Sensitivity)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_pb_QL_SENSITIVITY(engineProxy, unDeviceHandle, eTypeOfQL_Sensitivity);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The bc_ methods follow the same guard-and-forward pattern, returning false without an
        /// engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool bc_CHARGE_MODE(uint unDeviceHandle, TypeOfBCChargeMode eTypeOfBCChargeMode)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_bc_CHARGE_MODE(engineProxy, unDeviceHandle, eTypeOfBCChargeMode);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// bBlinkOn crosses as a single byte together with the handle and channel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool bc_IDENTIFICATION(
            uint unDeviceHandle,
            TypeOfChannel eChannel,
            [MarshalAs(UnmanagedType.U1)] bool bBlinkOn)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_bc_IDENTIFICATION(engineProxy, unDeviceHandle, eChannel, bBlinkOn);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Like EndLogger, does not check the engine pointer, so the log can start before Initialize.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool StartLogger(string strLogFilePath, int nLogLevel)
        {
            // Proxy_StartLogger takes no proxy pointer, so this works with or without an engine;
            // nLogLevel is forwarded unchecked.
            bool result = Module1.Proxy_StartLogger(strLogFilePath, nLogLevel);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Calls ShutdownLogger unconditionally, even if the logger was never started. Uninitialize
        /// and Dispose do not call it, so the log stays open until this method runs.
        /// </summary>
        public void EndLogger()
        {
            Module1.ShutdownLogger();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// nTimeout and nRetry are signed ints sent as given, with no unit conversion or range
        /// check here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool device_SetConnectionConfig(
            uint unDeviceHandle,
            int nTimeout,
            int nRetry)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_device_SetConnectionConfig(engineProxy, unDeviceHandle, nTimeout, nRetry);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes only the handle; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool device_ClearConnectionConfig(uint unDeviceHandle)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_device_ClearConnectionConfig(engineProxy, unDeviceHandle);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Needs an engine like the other setters. Called before Initialize, it returns false, and
        /// the address is not kept in this wrapper for later use.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetLocalIPAddress(string strLocalIPAddress)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_SetLocalIPAddress(engineProxy, strLocalIPAddress);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// rnValue is written only by the native call. Without an engine it keeps the caller's
        /// value and false is returned, so read it only after a true result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool FindDeviceConfigValueAsInt(string strConfigFileName, string strTagName, ref int rnValue)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_FindDeviceConfigValueAsInt(engineProxy, strConfigFileName, strTagName, ref rnValue);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null without an engine; the file name and tag name are forwarded together.
        /// </summary>
        public unsafe int[] FindDeviceConfigValueAsIntArrray(string strConfigFileName, string strTagName)
        {
            int[] values = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                values = Module1.Proxy_FindDeviceConfigValueAsIntArrray(studioEngineProxyPtr, strConfigFileName, strTagName);
            GC.KeepAlive(this);
            return values;
        }

        /// <summary>
        /// Returns null without an engine, so a null string does not by itself show that the tag is
        /// absent.
        /// </summary>
        public unsafe string FindDeviceConfigValueAsString(string strConfigFileName, string strTagName)
        {
            string value = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                value = Module1.Proxy_FindDeviceConfigValueAsString(studioEngineProxyPtr, strConfigFileName, strTagName);
            GC.KeepAlive(this);
            return value;
        }

        /// <summary>
        /// Null, not an empty array, is the no-engine result.
        /// </summary>
        public unsafe string[] FindDeviceConfigValueAsStringArray(string strConfigFileName, string strTagName)
        {
            string[] values = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                values = Module1.Proxy_FindDeviceConfigValueAsStringArray(studioEngineProxyPtr, strConfigFileName, strTagName);
            GC.KeepAlive(this);
            return values;
        }

        /// <summary>
        /// Returns null without an engine, even if the file exists.
        /// </summary>
        public unsafe DWL2MiscData LoadFromDWL2File(string strFilePath)
        {
            DWL2MiscData miscData = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                miscData = Module1.Proxy_LoadFromDWL2File(studioEngineProxyPtr, strFilePath);
            GC.KeepAlive(this);
            return miscData;
        }

        /// <summary>
        /// Data first, then path, the reverse of gr_SaveSRDFile.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SaveAsDWL2File(DWL2MiscData miscData, string strFilePath)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_SaveAsDWL2File(engineProxy, miscData, strFilePath);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns DWLUnknown when there is no engine.
        /// </summary>
        public unsafe DWLVersion GetDWLVersionFromFile(string strFilePath)
        {
            DWLVersion version = DWLVersion.DWLUnknown;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                version = Module1.Proxy_GetDWLVersionFromFile(studioEngineProxyPtr, strFilePath);
            GC.KeepAlive(this);
            return version;
        }

        /// <summary>
        /// false here can mean no engine as well as a native false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CheckUnknownTransmitterTypesExist(string strFilePath)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_CheckUnknownTransmitterTypesExist(engineProxy, strFilePath);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Single-setting load and save pairs for SDWR, SDWT and SPB follow. Each load returns null
        /// without an engine, and each save takes the path first, then the setting.
        /// </summary>
        public unsafe SDWR LoadSingleDWRSetting(string strFilePath)
        {
            SDWR setting = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                setting = Module1.Proxy_LoadSingleDWRSetting(studioEngineProxyPtr, strFilePath);
            GC.KeepAlive(this);
            return setting;
        }

        /// <summary>
        /// Path first, then setting; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SaveSingleDWRSetting(string strFilePath, SDWR setting)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_SaveSingleDWRSetting(engineProxy, strFilePath, setting);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null without an engine.
        /// </summary>
        public unsafe SDWT LoadSingleDWTSetting(string strFilePath)
        {
            SDWT setting = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                setting = Module1.Proxy_LoadSingleDWTSetting(studioEngineProxyPtr, strFilePath);
            GC.KeepAlive(this);
            return setting;
        }

        /// <summary>
        /// Path first, then setting; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SaveSingleDWTSetting(string strFilePath, SDWT setting)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_SaveSingleDWTSetting(engineProxy, strFilePath, setting);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null without an engine.
        /// </summary>
        public unsafe SPB LoadSinglePBSetting(string strFilePath)
        {
            SPB setting = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                setting = Module1.Proxy_LoadSinglePBSetting(studioEngineProxyPtr, strFilePath);
            GC.KeepAlive(this);
            return setting;
        }

        /// <summary>
        /// Path first, then setting; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SaveSinglePBSetting(string strFilePath, SPB setting)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_SaveSinglePBSetting(engineProxy, strFilePath, setting);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null without an engine, even if the file exists.
        /// </summary>
        public unsafe CPAFormatData LoadCPAFile(string strFilePath)
        {
            CPAFormatData cpaFormatData = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                cpaFormatData = Module1.Proxy_LoadCPAFile(studioEngineProxyPtr, strFilePath);
            GC.KeepAlive(this);
            return cpaFormatData;
        }

        /// <summary>
        /// Data first, then path, like the DWL2 and SCDAT savers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SaveCPAFile(CPAFormatData cpaFormatData, string strFilePath)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_SaveCPAFile(engineProxy, cpaFormatData, strFilePath);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns null without an engine.
        /// </summary>
        public unsafe SCDATFormatData LoadSCDATFile(string strFilePath)
        {
            SCDATFormatData scdatFormatData = null;
            CWirelessStudioEngineProxy* studioEngineProxyPtr = m_pEngineProxy;
            if (studioEngineProxyPtr != null)
                scdatFormatData = Module1.Proxy_LoadSCDATFile(studioEngineProxyPtr, strFilePath);
            GC.KeepAlive(this);
            return scdatFormatData;
        }

        /// <summary>
        /// Data first, then path; returns false without an engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SaveSCDATFile(SCDATFormatData scdatFormatData, string strFilePath)
        {
            CWirelessStudioEngineProxy* engineProxy = m_pEngineProxy;
            bool result = false;
            if (engineProxy != null)
                result = Module1.Proxy_SaveSCDATFile(engineProxy, scdatFormatData, strFilePath);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Both branches end in DisposeNative; disposing only decides whether it is reached through
        /// DisposeManaged. An override in a subclass should call this base method so the proxy is
        /// still released.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // By the dispose pattern, true comes from the public Dispose and false means the call
            // did not come from Dispose().
            if (disposing)
            {
                this.DisposeManaged();
            }
            else
            {
                this.DisposeNative();
            }
        }
    }
}
