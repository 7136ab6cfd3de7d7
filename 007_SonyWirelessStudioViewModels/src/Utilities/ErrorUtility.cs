/*
 * Creates IError values and searches error sequences by their domain and code pair. FindError
 * returns the first match, ErrorsContain reports whether FindError found one, and the named checks
 * for connection error, timeout and region error fill in a fixed domain and code for
 * ErrorsContain.
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using System.Collections.Generic;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.ViewModels.Extensions;

    internal static class ErrorUtility
    {
        public static IError CreateError(string domain, int code)
        {
            return new Error(domain, code);
        }

        public static IError CreateError(string domain, int code, object additionalInfo)
        {
            return new Error(domain, code, additionalInfo);
        }

        public static IError CreateCommonError(CommonError.Code code)
        {
            return CreateError(CommonError.Domain, (int)code);
        }

        /// <summary>
        /// Delegates to the Find extension; ErrorsContain treats a null result from this method as
        /// no match.
        /// </summary>
        public static IError FindError(this IEnumerable<IError> errors, string domain, int code)
        {
            return errors.Find(x => x.Domain == domain && x.Code == code);
        }

        /// <summary>
        /// Builds a new list in input order, empty when nothing matches, so callers can test Count
        /// without a null check. Domain and code must both match, because codes are ints cast from
        /// different enums and the same number can occur in several domains.
        /// </summary>
        public static IEnumerable<IError> FindAllErrors(this IEnumerable<IError> errors, string domain, int code)
        {
            var list = new List<IError>();
            foreach (var error in errors)
            {
                if ((error.Domain == domain) && (error.Code == code))
                {
                    list.Add(error);
                }
            }

            return list;
        }

        public static bool ErrorsContain(this IEnumerable<IError> errors, string domain, int code)
        {
            return FindError(errors, domain, code) != null;
        }

        /// <summary>
        /// Unlike the domain-and-code overload, this is not an extension method; it fixes the
        /// domain to CommonError.
        /// </summary>
        public static bool ErrorsContain(IEnumerable<IError> errors, CommonError.Code errorCode)
        {
            return ErrorsContain(errors, CommonError.Domain, (int)errorCode);
        }

        public static bool ErrorsContainConnectionError(this IEnumerable<IError> errors)
        {
            return ErrorsContain(errors, CommonError.Domain, (int)CommonError.Code.ConnectionError);
        }

        public static bool ErrorsContainTimeout(IEnumerable<IError> errors)
        {
            return ErrorsContain(errors, CommonError.Domain, (int)CommonError.Code.Timeout);
        }

        public static bool ErrorsContainRegionError(IEnumerable<IError> errors)
        {
            return ErrorsContain(errors, DeviceError.Domain, (int)DeviceError.Code.RegionError);
        }
    }
}
