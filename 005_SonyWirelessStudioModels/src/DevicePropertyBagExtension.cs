/*
 * Extension methods that look up a property in a device property bag by ID, then read it or change
 * it through the editor interface that property implements. Reads come in a throwing form and in a
 * form that returns false when the property is no-function or has no data. Writes come in an
 * asynchronous form that returns the task and a synchronous form that blocks on WaitUntilDone and
 * returns the result. Some write variants skip disabled properties or treat no-function properties
 * as already complete. Most variants throw InvalidOperationException when the property lacks the
 * expected generic interface.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;

namespace Sony.WirelessStudio.Models
{
    internal static class DevicePropertyBagExtension
    {
        public static TValue GetValue<TValue>(this IDevicePropertyBag @this, string propertyID)
        {
            // The as cast yields null both when GetProperty gives null and when the property holds
            // another value type, so both cases end in the exception below.
            var property = @this.GetProperty(propertyID) as IDeviceProperty<TValue>;
            if (property is null)
            {
                throw new InvalidOperationException("property is null");
            }

            return property.Value;
        }

        public static bool GetValue<TValue>(this IDevicePropertyBag @this, string propertyID, out TValue value)
        {
            var property = @this.GetProperty(propertyID) as IDeviceProperty<TValue>;
            if (property is null)
            {
                throw new InvalidOperationException("property is null");
            }

            // No-function or no-data properties give default(TValue) and false, for example 0 for
            // an int, so callers must test the return before using value. A type mismatch still
            // throws rather than returning false.
            if (property.IsNoFunction || property.IsNoData)
            {
                value = default;
                return false;
            }
            else
            {
                value = property.Value;
                return true;
            }
        }

        public static ITask<ITaskResult> ChangeValue<TValue>(this IDevicePropertyBag @this, string propertyID, TValue value, object additionalInfo = null)
        {
            var editor = @this.GetProperty(propertyID) as IDevicePropertyAsyncEditor<TValue>;
            if (editor is null)
            {
                throw new InvalidOperationException("editor is null");
            }

            // The task is returned without waiting; the caller decides whether to wait on it.
            return editor.ChangeValue(value, additionalInfo);
        }

        public static ITaskResult ChangeValueSync<TValue>(this IDevicePropertyBag @this, string propertyID, TValue value, object additionalInfo = null)
        {
            var editor = @this.GetProperty(propertyID) as IDevicePropertyAsyncEditor<TValue>;
            if (editor is null)
            {
                throw new InvalidOperationException("editor is null");
            }

            var task = editor.ChangeValue(value, additionalInfo);
            if (task is null)
            {
                throw new InvalidOperationException("task is null");
            }

            // Blocks the calling thread until the device change finishes, then hands back its
            // result.
            task.WaitUntilDone();
            return task.Result;
        }

        public static ITask<ITaskResult> ChangeValueIfPossible<TValue>(this IDevicePropertyBag @this, string propertyID, TValue value, object additionalInfo = null)
        {
            var prop = @this.GetProperty(propertyID);
            // A disabled property returns null instead of a task, so callers must treat null as
            // "nothing was attempted", which is different from a failed change.
            if (!prop.IsEnabled)
            {
                return null; // do nothing
            }

            if (!(prop is IDevicePropertyAsyncEditor<TValue> editor))
            {
                throw new InvalidOperationException("editor is null");
            }

            return editor.ChangeValue(value, additionalInfo);
        }

        public static ITaskResult ChangeValueSyncIfPossible<TValue>(this IDevicePropertyBag @this, string propertyID, TValue value, object additionalInfo = null)
        {
            var prop = @this.GetProperty(propertyID);
            if (!prop.IsEnabled)
            {
                // Same disabled-property rule as ChangeValueIfPossible: null means no change was
                // tried.
                return null; // do nothing
            }

            if (!(prop is IDevicePropertyAsyncEditor<TValue> editor))
            {
                throw new InvalidOperationException("editor is null");
            }

            var task = editor.ChangeValue(value, additionalInfo);
            if (task is null)
            {
                throw new InvalidOperationException("task is null");
            }

            task.WaitUntilDone();
            return task.Result;
        }

        public static ITaskResult ChangeValueSyncIfSupported<TValue>(this IDevicePropertyBag @this, string propertyID, TValue value, object additionalInfo = null)
        {
            var prop = @this.GetProperty(propertyID);

            // No-function properties count as success, so Apply in PortableBaseUnitExtension keeps
            // going past settings that a device reports as no-function.
            if (prop.IsNoFunction)
            {
                return TaskResultConstants.Complete;
            }

            // A synchronous editor is checked first, so it wins when a property implements both
            // interfaces; additionalInfo is not passed to it.
            if (prop is IDevicePropertyEditor<TValue>)
            {
                (prop as IDevicePropertyEditor<TValue>).SetValue(value);
                return TaskResultConstants.Complete;
            }
            else if (prop is IDevicePropertyAsyncEditor<TValue>)
            {
                var task = (prop as IDevicePropertyAsyncEditor<TValue>).ChangeValue(value, additionalInfo);
                task.WaitUntilDone();
                return task.Result;
            }

            // A property with neither editor interface yields UnspecifiedError instead of
            // throwing, unlike the other change methods here.
            return TaskResultConstants.UnspecifiedError;
        }

        public static bool AddErrorToProperty(this IDevicePropertyBag devicePropertyBag, string propertyID, IError error)
        {
            var prop = devicePropertyBag.GetProperty(propertyID);
            // A missing property gives false; otherwise the result is whatever the property's
            // AddErrorToBag returns.
            if (prop is null)
            {
                return false;
            }

            return prop.AddErrorToBag(error);
        }
    }
}
