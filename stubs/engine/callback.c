/* Stand-in for the native export of the device engine (WirelessStudioEngineCLR.dll): the
 * callback EngineBridge registers with WSELIB_SetCallbackProc, and the call through it with which
 * the simulated engine (SimulatedEngine.cs) raises its notifications. Built with gcc into
 * libWirelessStudioEngineCLR.so beside the assemblies. */
typedef void (*WSELIB_CALLBACK)(int notification, int param1, int param2);

static WSELIB_CALLBACK s_callback;

void WSELIB_SetCallbackProc(WSELIB_CALLBACK callback)
{
    s_callback = callback;
}

WSELIB_CALLBACK WSELIB_GetCallbackProc(void)
{
    return s_callback;
}

void WSELIB_CallCallbackProc(int notification, int param1, int param2)
{
    WSELIB_CALLBACK callback = s_callback;
    if (callback != 0)
        callback(notification, param1, param2);
}
