/*
 * Contract for a queue that accepts items and reports whether it is disposed.
 */
using SerializationMarkers;

namespace ColorTools
{
    public interface IWorkQueue<T>
    {

        void Enqueue(T item);

        bool IsDisposed { get; }
    }
}
