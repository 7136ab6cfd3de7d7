using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The view-models' copy of the models' error matching by code (the models keep theirs internal). An error
    /// matches only when both its domain and its code match.
    /// </summary>
    internal static class ErrorExtension
    {
        public static bool Is(this IError error, DeviceError.Code errorCode)
        {
            return error.Domain == DeviceError.Domain && error.Code == (int)errorCode;
        }

        public static IEnumerable<IError> FindAllErrors(this IEnumerable<IError> errors, DeviceError.Code errorCode)
        {
            return errors.FindAllErrors(DeviceError.Domain, (int)errorCode);
        }

        public static bool Contains(this IEnumerable<IError> errors, CommonError.Code errorCode)
        {
            return errors.ErrorsContain(CommonError.Domain, (int)errorCode);
        }

        public static bool Contains(this IEnumerable<IError> errors, DeviceError.Code errorCode)
        {
            return errors.ErrorsContain(DeviceError.Domain, (int)errorCode);
        }
    }
}
