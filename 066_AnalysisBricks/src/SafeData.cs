using System;

namespace Analysis.Bricks
{
    /// <summary>
    /// Managed owner of a native struct handed to or returned by a block.
    /// </summary>
    public class SafeData<T> : IDisposable where T : struct
    {
        public T Target { get; protected set; }

        protected SafeData()
        {
        }

        protected internal SafeData(T target)
        {
            Target = target;
        }

        public virtual void Dispose()
        {
        }
    }
}
