/*
 * Adds or removes the given number of consumers.
 */
namespace Gardalor
{
    public interface IReleasable
    {
        void AddConsumers(int cnt);

        void DelConsumers(int cnt);
    }
}
