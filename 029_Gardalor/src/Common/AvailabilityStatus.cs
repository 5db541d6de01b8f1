namespace Gardalor.Common
{
    /// <summary>Whether a resource (server, drive, service) can be used now.</summary>
    public enum AvailabilityStatus
    {
        Available,
        Unavailable,
        ReadOnly,
        Ready,
        Yes,
        No
    }
}
