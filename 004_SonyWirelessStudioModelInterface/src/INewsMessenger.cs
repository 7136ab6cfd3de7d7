/*
 * Sends a News value; the method returns nothing and reports no result.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface INewsMessenger
    {
        void Send(News news);
    }
}
