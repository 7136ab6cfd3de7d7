/*
 * Extension helpers that write values into device properties held in an IDevicePropertyBag and
 * turn the outcome into a bool, an ITaskResult or a LoadDevicePropertyResult. Each write first
 * skips properties with no function or that are disabled, treating them as successful, then casts
 * the property to the editor or loader interface for the value type, starts a transaction and
 * blocks the calling thread until it finishes. The result helpers then let callers copy the first
 * error of a failed load into the property's own error bag, or check one or many results for a
 * given error code.
 */
using System;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;


namespace Sony.WirelessStudio.Models
{
    internal static class LoadSettingsUtility
    {
        /// <summary>
        /// One logger shared by all the helpers in this class.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region ExtensionMethods

        /// <summary>   デバイスプロパティへの値書き込みを行う。 </summary>
        /// <typeparam name="TValue">   デバイスプロパティ値のデータ型。 </typeparam>
        /// <param name="devicePropertyBag">    プロパティバッグ。 </param>
        /// <param name="propertyID">           プロパティ識別子。 </param>
        /// <param name="value">                書き込む値。 </param>
        /// <returns>   書き込みの処理結果。失敗要素を含む場合に false を返却する。 </returns>
        internal static bool LoadProperty<TValue>(this IDevicePropertyBag devicePropertyBag, string propertyID, TValue value)
        {
            var property = devicePropertyBag.GetProperty(propertyID);
            // A property that has no function or is disabled is reported as written successfully,
            // so callers do not count it as a failure.
            if (property.IsNoFunction || (!property.IsEnabled)) { return true; }

            // The cast only succeeds if the property's editor type matches TValue exactly; a
            // mismatch is logged at debug level and reported as a failure.
            var editor = property as IDevicePropertyAsyncEditor<TValue>;
            if (editor == null)
            {
                Log.DebugFormat("Type Error: IDevicePropertyAsyncEditor: {0}", property);
                return false;
            }

            // No additional info is passed to the editor; a null transaction means the change
            // could not be started.
            var transaction = editor.ChangeValue(value, null);
            if (transaction == null)
            {
                Log.WarnFormat("IDevicePropertyAsyncEditor.ChangeValue: {0}", property);
                return false;
            }

            // Blocks the calling thread until the device transaction ends, so the caller must not
            // be a thread that the transaction itself needs.
            transaction.WaitUntilDone();

            // Anything other than Complete, such as Error, gives false.
            return transaction.Result.ResultCode == TaskResultCode.Complete;
        }

        internal static ModelInterfaces.ITaskResult LoadSetting<TValue>(
            this IDeviceProperty<TValue> deviceProperty,
            TValue value,
            object additionalInfo = null)
        {
            // Same skip rule as the bag-based helpers, but the enabled check can be turned off by
            // the option below.
            if (deviceProperty.IsNoFunction) { return TaskResultConstants.Complete; }
            // Only a LoadDevicePropertySettingOption with IgnoreEnabled set lets a disabled
            // property be loaded; null or any other additionalInfo keeps the enabled check.
            if (!((additionalInfo as LoadDevicePropertySettingOption)?.IgnoreEnabled ?? false))
            {
                if ((!deviceProperty.IsEnabled)) { return TaskResultConstants.Complete; }
            }

            var loader = deviceProperty as IDevicePropertySettingLoader<TValue>;
            if (loader == null)
            {
                Log.DebugFormat("Type Error: IDevicePropertySettingLoader: {0}", deviceProperty);
                return TaskResultConstants.UndefinedError;
            }

            // additionalInfo is passed on to the loader unchanged, option object included.
            var transaction = loader.Load(value, additionalInfo);
            transaction.WaitUntilDone();
            return transaction.Result;
        }

        /// <summary>   デバイスプロパティへの値書き込みを行う。 </summary>
        /// <typeparam name="TValue">   デバイスプロパティ値のデータ型。 </typeparam>
        /// <param name="devicePropertyBag">    プロパティバッグ。 </param>
        /// <param name="propertyID">           プロパティ識別子。 </param>
        /// <param name="value">                書き込む値。 </param>
        /// <returns>   書き込みの処理結果。 </returns>
        internal static ModelInterfaces.ITaskResult LoadDevicePropertySetting<TValue>(this IDevicePropertyBag devicePropertyBag, string propertyID, TValue value, object additionalInfo = null)
        {
            var property = devicePropertyBag.GetProperty(propertyID);
            // This overload always applies the enabled check; additionalInfo is only forwarded to
            // Load and never inspected here.
            if (property.IsNoFunction || (!property.IsEnabled)) { return TaskResultConstants.Complete; }

            var loader = property as IDevicePropertySettingLoader<TValue>;
            // A loader type mismatch is returned as UndefinedError rather than thrown.
            if (loader == null)
            {
                Log.DebugFormat("Type Error: IDevicePropertySettingLoader: {0}", property);
                return TaskResultConstants.UndefinedError;
            }

            var transaction = loader.Load(value, additionalInfo);
            transaction.WaitUntilDone();
            return transaction.Result;
        }

        /// <summary>   デバイスプロパティへの値書き込みを行う。 </summary>
        /// <typeparam name="TValue">   デバイスプロパティ値のデータ型。 </typeparam>
        /// <param name="devicePropertyBag">    プロパティバッグ。 </param>
        /// <param name="propertyID">           プロパティ識別子。 </param>
        /// <param name="value">                書き込む値。 </param>
        /// <returns>   書き込みの処理結果。 </returns>
        internal static LoadDevicePropertyResult LoadDeviceProperty<TValue>(this IDevicePropertyBag devicePropertyBag, string propertyID, TValue value)
        {
            // Pairs the result with its property ID so SetErrorToBagIfNecessary and ContainsError
            // can later act on that property.
            ModelInterfaces.ITaskResult result = LoadDevicePropertySetting(devicePropertyBag, propertyID, value);
            return new LoadDevicePropertyResult(propertyID, result);
        }

        internal static void SetErrorToBagIfNecessary(this IDevicePropertyBag devicePropertyBag, string propertyID, ModelInterfaces.ITaskResult result)
        {
            // Only Error results that carry errors are recorded, and only the first
            // error is added.
            if ((result.ResultCode == TaskResultCode.Error)&&(result.Errors.Count() > 0))
            {
                var error = result.Errors.ElementAt(0);

                // The property must expose an error bag through IGetErrorBag; otherwise the error
                // is dropped without logging.
                var errorBag = (devicePropertyBag.GetProperty(propertyID) as IGetErrorBag)?.GetErrorBag();
                if (errorBag == null) { return; }

                errorBag.AddError(error);
            }
        }

        internal static void SetErrorToBagIfNecessary(this LoadDevicePropertyResult result, IDevicePropertyBag devicePropertyBag)
        {
            SetErrorToBagIfNecessary(devicePropertyBag, result.PropertyID, result.Detail);
        }

        internal static bool ContainsError(this LoadDevicePropertyResult result, CommonError.Code errorCode)
        {
            // Checks only this result's Detail.Errors for the given code.
            return result.Detail.Errors.Contains(errorCode);
        }

        internal static bool ContainsError(this System.Collections.Generic.IEnumerable<LoadDevicePropertyResult> results, CommonError.Code errorCode)
        {
            // Stops at the first result that contains the code; an empty sequence gives false.
            foreach (LoadDevicePropertyResult result in results) {
                if (ContainsError(result, errorCode)) { return true; }
            }
            return false;
        }

        #endregion ExtensionMethods
    }

    /// <summary>
    /// Option passed as additionalInfo to LoadSetting; IgnoreEnabled true makes disabled properties
    /// load as well.
    /// </summary>
    internal class LoadDevicePropertySettingOption
    {
        public LoadDevicePropertySettingOption(bool ignoreEnabled)
        {
            IgnoreEnabled = ignoreEnabled;
        }

        public bool IgnoreEnabled { get; }
    }
}
