/* Stand-in for the native export of the Dante API (WirelessStudioDanteCLR.dll): the callback
 * DanteBridge registers with WSELIB_SetDanteCallbackProc, and the call through it with which the
 * simulated Dante network (DanteProxyNative.cs) raises its notifications. Built with gcc into
 * libWirelessStudioDanteCLR.so beside the assemblies. */
typedef void (*WSELIB_DANTE_CALLBACK)(int notification, int param1, int param2);

static WSELIB_DANTE_CALLBACK s_callback;

void WSELIB_SetDanteCallbackProc(WSELIB_DANTE_CALLBACK callback)
{
    s_callback = callback;
}

WSELIB_DANTE_CALLBACK WSELIB_GetDanteCallbackProc(void)
{
    return s_callback;
}

void WSELIB_CallDanteCallbackProc(int notification, int param1, int param2)
{
    WSELIB_DANTE_CALLBACK callback = s_callback;
    if (callback != 0)
        callback(notification, param1, param2);
}
