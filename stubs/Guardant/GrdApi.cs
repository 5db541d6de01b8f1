// Stand-in for the Guardant dongle API (GuardantDotNetApi / grdapi native library and its USB
// dongle): no such device or driver exists here. The library starts and cleans up, handles are
// made and closed, but a search finds no dongle and every login and key operation is refused.
using System;
using System.Threading;

namespace Guardant
{
    public enum GrdE
    {
        OK = 0,
        KeyNotFound = 1,
        AlreadyStarted = 2,
        NotInitialized = 3,
        InvalidHandle = 4,
        NotLoggedIn = 5
    }

    public enum GrdFMR { GrdFMR_Local = 1, GrdFMR_Remote = 2, GrdFMR_UsbNet = 3 }

    public enum GrdCHM { GrdCHM_SingleThread = 0, GrdCHM_MultiThread = 1, GrdCHM_UsbNet = 2 }

    public enum GrdF { GrdF_First = 0, GrdF_Next = 1 }

    public enum GrdFM { GrdFM_Auto = 0 }

    public enum GrdDT { GrdDT_Auto = 0 }

    public enum GrdFMM { GrdFMM_ALL = 0, GrdFMM_OnlyRLM = 1 }

    public enum GrdFMI { GrdFMI_AllLocalKeys = 0 }

    public static class GrdAlgNum
    {
        public const uint GSII64 = 1;
    }

    /// <summary>Mode flags of a block cipher call; they are added together (CFB + Decrypt).</summary>
    public static class GrdAM
    {
        public const uint ECB = 0;
        public const uint CFB = 1;
        public const uint Encrypt = 0;
        public const uint Decrypt = 0x80;
    }

    public struct FindInfo
    {
        public uint Id;
    }

    /// <summary>A handle of the API; Address is zero when it could not be made.</summary>
    public class Handle
    {
        private static int _next;

        public Handle(IntPtr address)
        {
            Address = address;
        }

        public IntPtr Address { get; }

        public bool IsOpen { get; internal set; }

        internal static Handle Create()
        {
            return new Handle(new IntPtr(Interlocked.Increment(ref _next))) { IsOpen = true };
        }
    }

    public static class GrdApi
    {
        private static readonly object Sync = new object();
        private static bool _started;

        public static GrdE GrdStartup(GrdFMR remoteMode)
        {
            lock (Sync)
            {
                if (_started)
                    return GrdE.AlreadyStarted;
                _started = true;
                return GrdE.OK;
            }
        }

        public static GrdE GrdCleanup()
        {
            lock (Sync)
            {
                if (!_started)
                    return GrdE.NotInitialized;
                _started = false;
                return GrdE.OK;
            }
        }

        public static Handle GrdCreateHandle(GrdCHM mode)
        {
            lock (Sync)
            {
                return _started ? Handle.Create() : new Handle(IntPtr.Zero);
            }
        }

        public static GrdE GrdCloseHandle(Handle handle)
        {
            if (handle == null || !handle.IsOpen)
                return GrdE.InvalidHandle;
            handle.IsOpen = false;
            return GrdE.OK;
        }

        public static GrdE GrdSetAccessCodes(Handle handle, uint publicCode, uint privateReadCode)
        {
            return handle != null && handle.IsOpen ? GrdE.OK : GrdE.InvalidHandle;
        }

        public static GrdE GrdSetFindMode(Handle handle, GrdFMR remoteMode, GrdFM flags, uint prog, uint id, uint serial,
            uint ver, uint mask, GrdDT type, GrdFMM model, GrdFMI interfaceType)
        {
            return handle != null && handle.IsOpen ? GrdE.OK : GrdE.InvalidHandle;
        }

        /// <summary>No dongle is attached to this machine, so no search finds one.</summary>
        public static GrdE GrdFind(Handle handle, GrdF mode, ref uint id, ref FindInfo findInfo)
        {
            if (handle == null || !handle.IsOpen)
                return GrdE.InvalidHandle;
            return GrdE.KeyNotFound;
        }

        /// <summary>Logging in needs a dongle: always refused.</summary>
        public static GrdE GrdLogin(Handle handle, uint moduleLms, uint mode)
        {
            if (handle == null || !handle.IsOpen)
                return GrdE.InvalidHandle;
            return GrdE.KeyNotFound;
        }

        /// <summary>Reading a dongle cell needs a logged-in dongle: always refused.</summary>
        public static GrdE GrdRead(Handle handle, uint address, uint length, byte[] data)
        {
            if (handle == null || !handle.IsOpen)
                return GrdE.InvalidHandle;
            return GrdE.NotLoggedIn;
        }

        /// <summary>The dongle's cipher runs on the dongle: without one, nothing is encrypted or decrypted.</summary>
        public static GrdE GrdCrypt(Handle handle, uint algorithm, byte[] data, uint mode, byte[] iv)
        {
            if (handle == null || !handle.IsOpen)
                return GrdE.InvalidHandle;
            return GrdE.NotLoggedIn;
        }
    }
}
