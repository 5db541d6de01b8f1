/*
 * Says what kind of source started a notification.
 */
namespace Gardalor.ClientServer.Config
{
    public enum NotificationInitiatorType
    {
        Camera,
        Server,
        License,
        UserOrGroup,
        Other
    }
}
