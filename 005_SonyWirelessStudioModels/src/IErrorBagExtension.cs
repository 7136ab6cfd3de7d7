/*
 * Adds an error only through a bag that also implements IErrorBagEditor; any other bag is left
 * unchanged and the method returns false.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    static class IErrorBagExtension
    {
        // IErrorBag

        public static bool AddError(this IErrorBag errorBag, IError error)
        {
            var editor = errorBag as IErrorBagEditor;
            if (editor == null)
            {
                return false;
            }

            editor.Add(error);

            return true;
        }
    }
}
