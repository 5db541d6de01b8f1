/*
 * Hands out T arrays of a requested size and takes them back through ReleaseData.
 */
namespace Gardalor
{
    public interface IReusableStorage<T>
    {
        T[] AcquireData(int size);

        void ReleaseData(T[] array);
    }
}
