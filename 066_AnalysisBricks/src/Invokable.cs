using System;

namespace Analysis.Bricks
{
    /// <summary>
    /// Owns the opaque native block handle; Dispose frees it.
    /// </summary>
    public abstract class Invokable : IDisposable
    {
        protected IntPtr target;

        /// <summary>
        /// Calls the native creator of the block with the wrapped options.
        /// </summary>
        protected abstract unsafe IntPtr CreateTarget(Options* opt);

        public void Dispose()
        {
            if (target != IntPtr.Zero)
            {
                Import.Dispose(target);
                target = IntPtr.Zero;
            }
        }
    }
}
