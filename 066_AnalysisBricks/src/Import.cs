/*
 * Native entry points shared by the wrappers. Process fills a caller-supplied result for a
 * processor handle, Update feeds an updatable handle and returns its state, GetUpdateResult fills
 * the latest result, and Dispose takes any handle; all of them use Cdecl from Bricks.Invokators64.
 */
using System;
using System.Runtime.InteropServices;

namespace Analysis.Bricks
{
    internal class Import
    {
#region Process
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void Process(IntPtr processor, ProcessData* data, ProcessResult* result);
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void DisposeResult(IntPtr processor, ProcessResult* result);
#endregion // Process

#region Update
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern UpdateState Update(IntPtr updatable, UpdateData* data);
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void GetUpdateResult(IntPtr updatable, UpdateResult* result);
#endregion

#region Dispose
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Dispose(IntPtr invokable);
#endregion
    }
}
