/*
 * Ranks a notification's severity as either error or warning.
 */
namespace Gardalor.ClientServer.Config
{
    public enum NotificationType
    {
        Error,
        Warning
    }
}
