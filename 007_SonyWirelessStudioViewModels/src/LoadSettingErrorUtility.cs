/*
 * Looks up load-setting errors in a list of errors. Find returns the error whose Domain is
 * LoadSettingError.Domain and whose Code equals the given code as an int, and Contains is true
 * when Find returns one.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;

namespace Sony.WirelessStudio.ViewModels
{
    internal static class LoadSettingErrorUtility
    {
        public static IError Find(IEnumerable<IError> errors, LoadSettingError.Code errorCode)
        {
            return errors.Find(error => error.Domain == LoadSettingError.Domain && error.Code == (int)errorCode);
        }

        public static bool Contains(IEnumerable<IError> errors, LoadSettingError.Code errorCode)
        {
            return Find(errors, errorCode) != null;
        }

    }
}
