/*
 * Loads a native DLL from the directory of a given assembly and calls its exported
 * DllRegisterServer entry point to register it with COM. The constructor resolves the directory
 * once. TryRegister then combines that directory with the DLL name, loads the library, binds the
 * export through a stdcall delegate, and reports success only when the call returns zero.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.Common;

namespace Gardalor.Common
{
    public class ComRegistrar
    {

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string dllFullPath);
        [DllImport("Kernel32.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string procName);

        /// <summary>
        /// Signature of the DllRegisterServer export, which takes no arguments and returns a 32-bit
        /// status code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate uint DllRegisterServerDelegate();
        private readonly string _assemblyDirectory;

        public ComRegistrar(System.Reflection.Assembly assembly)
        {
            _assemblyDirectory = AssemblyPaths.GetAssemblyDirectory(assembly);
        }

        public bool TryRegister(string dllName)
        {
            var dllPtr = LoadLibrary(System.IO.Path.Combine(_assemblyDirectory, dllName));
            // A zero handle means LoadLibrary could not load the file, so false is returned before
            // any export is looked up.
            if (dllPtr == IntPtr.Zero)
                return false;
            var func =
                (DllRegisterServerDelegate)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(dllPtr, "DllRegisterServer"),
                    typeof(DllRegisterServerDelegate));

            var result = func();
            // DllRegisterServer returns an HRESULT; zero (S_OK) counts as success and any other
            // value as failure.
            return result == 0;
        }

    }
}
