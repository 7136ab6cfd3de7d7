/*
 * Extension methods that test one error, or a sequence of errors, for a domain and code pair. Each
 * enum-typed overload passes the domain constant of its error class, with the code cast to int, to
 * the string-and-int form. Every check therefore reduces to comparing Domain and Code with ==.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.Generic;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
    static class ErrorExtension
    {
        // IError

        public static bool Is(this IError error, string errorDomain, int errorCode)
        {
            // Domain is compared with string ==, which is case-sensitive, so a domain that differs
            // only in letter case does not match.
            return (error.Domain == errorDomain && error.Code == errorCode);
        }

        public static bool Is(this IError error, CommonError.Code errorCode)
        {
            return Is(error, CommonError.Domain, (int)errorCode);
        }

        public static bool Is(this IError error, TXCommonError.Code errorCode)
        {
            return Is(error, TXCommonError.Domain, (int)errorCode);
        }

        public static bool Is(this IError error, DeviceError.Code errorCode)
        {
            return Is(error, DeviceError.Domain, (int)errorCode);
        }

        // IEnumerable<IError>

        public static IEnumerable<IError> FindAllErrors(this IEnumerable<IError> errors, string errorDomain, int errorCode)
        {
            // Filtering is deferred: the source is walked again each time the result is
            // enumerated, and an empty input yields an empty result.
            return errors.Where(x => (x.Domain == errorDomain && x.Code == errorCode));
        }

        public static IEnumerable<IError> FindAllErrors(this IEnumerable<IError> errors, CommonError.Code errorCode)
        {
            return FindAllErrors(errors, CommonError.Domain, (int)errorCode);
        }

        public static IEnumerable<IError> FindAllErrors(this IEnumerable<IError> errors, TXCommonError.Code errorCode)
        {
            return FindAllErrors(errors, TXCommonError.Domain, (int)errorCode);
        }

        public static IEnumerable<IError> FindAllErrors(this IEnumerable<IError> errors, DeviceError.Code errorCode)
        {
            return FindAllErrors(errors, DeviceError.Domain, (int)errorCode);
        }

        public static bool ContainsError(this IEnumerable<IError> errors, string errorDomain, int errorCode)
        {
            // Any index other than -1 from FindIndex counts as a match, so the position of the
            // matching error is discarded.
            return (-1 != errors.FindIndex(x => (x.Domain == errorDomain && x.Code == errorCode)));
        }

        public static bool Contains(this IEnumerable<IError> errors, CommonError.Code errorCode)
        {
            return ContainsError(errors, CommonError.Domain, (int)errorCode);
        }

        public static bool Contains(this IEnumerable<IError> errors, TXCommonError.Code errorCode)
        {
            return ContainsError(errors, TXCommonError.Domain, (int)errorCode);
        }

        public static bool Contains(this IEnumerable<IError> errors, DeviceError.Code errorCode)
        {
            return ContainsError(errors, DeviceError.Domain, (int)errorCode);
        }

        /// <summary>
        /// Unlike Contains, this is true only when the sequence holds exactly one error and that
        /// error matches. Two matching errors give false, and so does an empty sequence.
        /// </summary>
        public static bool Is(this IEnumerable<IError> errors, CommonError.Code errorCode)
        {
            // Count() walks the whole sequence before ElementAt reads the first element, so a
            // deferred source such as a FindAllErrors result is enumerated twice.
            if (errors.Count() != 1)
            {
                return false;
            }

            return errors.ElementAt(0).Is(errorCode);
        }

        public static bool Is(this IEnumerable<IError> errors, TXCommonError.Code errorCode)
        {
            if (errors.Count() != 1)
            {
                return false;
            }

            return errors.ElementAt(0).Is(errorCode);
        }

        public static bool Is(this IEnumerable<IError> errors, DeviceError.Code errorCode)
        {
            if (errors.Count() != 1)
            {
                return false;
            }

            return errors.ElementAt(0).Is(errorCode);
        }
    }
}
