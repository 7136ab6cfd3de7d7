/*
 * Attach, look up and remove arbitrary objects under string keys; removal reports success.
 */
namespace Sony.WirelessStudio.Models.Utilities
{
    internal interface IUserDataAttachable
    {
        object FindUserData( string key );

        void AddUserData( string key, object data );

        bool RemoveUserData( string key );
    }
}
