// Stand-in for the two C runtime entry points that CrtImplementationDetails.cs (std.exception_ptr)
// calls in the native half of the engine. An exception_ptr here is an opaque 8-byte block: copying
// copies it, destroying clears it.
internal static class NativeModule
{
    internal static unsafe void __ExceptionPtrCopy(void* destination, void* source)
    {
        *(long*)destination = source != null ? *(long*)source : 0L;
    }

    internal static unsafe void __ExceptionPtrDestroy(void* target)
    {
        if (target != null)
            *(long*)target = 0L;
    }
}
