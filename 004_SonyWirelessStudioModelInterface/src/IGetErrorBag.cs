/*
 * Gives access to an object's IErrorBag through a method rather than a property.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IGetErrorBag
    {
        IErrorBag GetErrorBag();
    }
}
