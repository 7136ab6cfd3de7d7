using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Constants
{
    /// <summary>
    /// Shared Result instances. All three wrap null, so callers telling them apart must compare
    /// references, not contents.
    /// </summary>
    internal static class ResultConstants
    {
        public static readonly Result<IError> NonError = new Result<IError>(null);
        public static readonly Result<IError[]> SingleNonError = new Result<IError[]>(null);
        public static readonly Result<IError[]> SingleUnspecifiedError = new Result<IError[]>(null);
    }
}
