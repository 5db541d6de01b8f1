/*
 * Declares array pooling by requested size, plus consumer counting for releasable objects.
 */
namespace Gardalor
{
	public interface IReusableStorage<T>
	{
		T[] AcquireData(int size);

		void ReleaseData(T[] array);
	}

	public interface IReleasable
	{
		void AddConsumers(int cnt);
		void DelConsumers(int cnt);
	}
}
