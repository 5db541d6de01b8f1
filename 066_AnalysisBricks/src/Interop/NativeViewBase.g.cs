using System;
namespace Analysis.Bricks.Interop
{
    public class NativeViewBase<T> : IDisposable
    {
        internal T Native;

        protected virtual void ReleaseHandles()
        {
        }

        protected NativeViewBase()
        {
        }

        protected NativeViewBase(T native)
        {
            this.Native = native;
        }

        public void Dispose()
        {
            this.ReleaseHandles();
        }
    }
}
