/*
 * Exposes a read-only Guid identity.
 */
namespace RequestProcessors
{
    public interface IIdentified
    {
        System.Guid Id { get; }
    }
}
