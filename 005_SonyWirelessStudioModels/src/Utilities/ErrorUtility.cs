/*
 * Builds IError values as ErrorInfo objects from a domain string and an integer code, with
 * optional extra information. The Common and TX helpers fill in their error class's Domain and
 * cast the enum code to int. CreateUndefinedError is a shortcut for the common UndefinedError
 * code.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class ErrorUtility
    {
        #region Public Methods

        public static IError CreateError(string domain, int code)
        {
            return new ErrorInfo(domain, code);
        }

        public static IError CreateError(string domain, int code, object additionalInfo)
        {
            return new ErrorInfo(domain, code, additionalInfo);
        }

        public static IError CreateCommonError(CommonError.Code code)
        {
            return CreateError(CommonError.Domain, (int)code);
        }

        public static IError CreateCommonError(CommonError.Code code, object additionalInfo)
        {
            return CreateError(CommonError.Domain, (int)code, additionalInfo);
        }

        public static IError CreateTXCommonError(TXCommonError.Code code)
        {
            return CreateError(TXCommonError.Domain, (int)code);
        }

        public static IError CreateUndefinedError()
        {
            return CreateCommonError(CommonError.Code.UndefinedError);
        }

        #endregion
    }
}
