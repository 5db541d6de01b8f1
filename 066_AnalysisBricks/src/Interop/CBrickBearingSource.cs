/*
 * Manages the lifetime of a native processor. NativeHandleBase holds the handle that a subclass's
 * CreateHandle produces, and its Dispose hands that handle to ProcessorNative.Dispose.
 * ProcessorNative declares the Cdecl entry points in Bricks.Invokators64, and each takes the
 * handle as its first argument.
 */
using System;
using System.Runtime.InteropServices;

namespace Analysis.Bricks.Interop
{
    #region Sources

    /// <summary>
    /// Owner of a native processor handle.
    /// </summary>
    public abstract class NativeHandleBase : IDisposable
    {
        /// <summary>
        /// Stays zero until a subclass stores the result of CreateHandle, as
        /// StructPinningBase.Initialize does.
        /// </summary>
        protected nint handle;

        private bool _disposed;

        /// <summary>
        /// Receives the packed option record with its 4-byte header already skipped, and returns
        /// the native handle.
        /// </summary>
        protected abstract unsafe nint CreateHandle(IndexValue* parameters);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose native processor by handle.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes ProcessorNative.Dispose run at most once per object.
            if (_disposed) return;
            // When disposing is false, nothing native is released, but the object is still marked
            // disposed.
            if (disposing)
            {
                ProcessorNative.Dispose(handle);
            }
            _disposed = true;
        }
    }

    internal class ProcessorNative
    {
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void Process(nint handle, BlockHeader* input, HandleWrapper* output);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void DisposeResult(nint handle, HandleWrapper* result);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe UpdateState Update(nint handle, PixelValue* value);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void GetUpdateResult(nint handle, PixelCell* result);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Dispose(nint handle);
    }

    #endregion
}
