using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Constants
{
    /// <summary>
    /// Shared Result instances. The two non-errors wrap null; the unspecified error carries one
    /// CommonError UndefinedError entry, so it reads as a failure.
    /// </summary>
    internal static class ResultConstants
    {
        public static readonly Result<IError> NonError = new Result<IError>(null);
        public static readonly Result<IError[]> SingleNonError = new Result<IError[]>(null);
        public static readonly Result<IError[]> SingleUnspecifiedError = new Result<IError[]>(new IError[] { new Error(CommonError.Domain, (int)CommonError.Code.UndefinedError) });
    }
}
