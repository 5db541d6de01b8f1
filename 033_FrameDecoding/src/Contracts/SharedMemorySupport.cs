using System;
using System.Configuration;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Gardalor.DecodingProviding
{
    /// <summary>A shared-memory buffer was closed by its creating side or cannot be used.</summary>
    [Serializable]
    internal class SharedMemoryAccessException : Exception
    {
        public SharedMemoryAccessException(string message) : base(message)
        {
        }
    }
}

namespace Gardalor.Util
{
    /// <summary>
    /// Reads and writes values at raw pointers into shared memory. A sized write puts the byte
    /// count (Int32) in front of the bytes.
    /// </summary>
    internal static class MarshalUtil
    {
        public static void WriteBytes(byte[] bytes, IntPtr pointer)
        {
            Marshal.Copy(bytes, 0, pointer, bytes.Length);
        }

        public static void WriteBytesWithSizeHeader(byte[] bytes, int offset, IntPtr pointer, int count)
        {
            Marshal.WriteInt32(pointer, count);
            Marshal.Copy(bytes, offset, pointer + 4, count);
        }

        public static void WriteInt32(int value, IntPtr pointer)
        {
            Marshal.WriteInt32(pointer, value);
        }

        public static int ReadInt32(IntPtr pointer)
        {
            return Marshal.ReadInt32(pointer);
        }

        public static byte ReadByte(IntPtr pointer)
        {
            return Marshal.ReadByte(pointer);
        }

        public static byte[] ReadBytes(IntPtr pointer, int count)
        {
            var bytes = new byte[count];
            Marshal.Copy(pointer, bytes, 0, count);
            return bytes;
        }
    }

    internal static class WaitHandleExtensions
    {
        /// <summary>
        /// Completes with true when the handle is signalled, with false after the timeout.
        /// </summary>
        public static Task<bool> WaitOneAsync(this WaitHandle handle, int timeoutMs, CancellationToken cancellationToken)
        {
            var completion = new TaskCompletionSource<bool>();
            RegisteredWaitHandle registration = ThreadPool.RegisterWaitForSingleObject(handle,
                (state, timedOut) => completion.TrySetResult(!timedOut), null, timeoutMs, true);
            CancellationTokenRegistration cancel = cancellationToken.Register(() => completion.TrySetCanceled());
            completion.Task.ContinueWith(t => { registration.Unregister(null); cancel.Dispose(); });
            return completion.Task;
        }
    }
}

namespace SupportServices
{
    /// <summary>
    /// Creates the named system objects of the decoding server (shared memory, events).
    /// </summary>
    /// <remarks>
    /// Named shared memory is not shared between processes under Mono, so there (or wherever the
    /// SharedMemoryFolder setting names a folder) a map is a file of that name in that folder,
    /// by default GardalorSharedMemory in the temporary folder.
    /// </remarks>
    internal class SystemObjectsFactory
    {
        public virtual MemoryMappedFile CreateMemoryMappedFile(string name, int size)
        {
            string path = GetBackingFile(name);
            if (path != null)
            {
                return MemoryMappedFile.CreateFromFile(path, FileMode.OpenOrCreate, null, size, MemoryMappedFileAccess.ReadWrite);
            }
            return MemoryMappedFile.CreateOrOpen(name, size, MemoryMappedFileAccess.ReadWrite);
        }

        public virtual MemoryMappedFile OpenMemoryMappedFile(string name, int size)
        {
            string path = GetBackingFile(name);
            if (path != null)
            {
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("No shared memory " + name, path);
                }
                return MemoryMappedFile.CreateFromFile(path, FileMode.Open, null, size, MemoryMappedFileAccess.ReadWrite);
            }
            return MemoryMappedFile.OpenExisting(name, MemoryMappedFileRights.ReadWrite, HandleInheritability.Inheritable);
        }

        private static string GetBackingFile(string name)
        {
            string folder = ConfigurationManager.AppSettings["SharedMemoryFolder"];
            if (string.IsNullOrEmpty(folder))
            {
                if (Type.GetType("Mono.Runtime") == null)
                {
                    return null;
                }
                folder = Path.Combine(Path.GetTempPath(), "GardalorSharedMemory");
            }
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name.Replace('\\', '_').Replace('/', '_'));
        }

        public virtual EventWaitHandle CreateEventWaitHandle(string name, bool initialState)
        {
            return new EventWaitHandle(initialState, EventResetMode.AutoReset, name);
        }
    }

    /// <summary>
    /// Process-wide access point of the support services.
    /// </summary>
    internal class ServiceLocator
    {
        private static readonly ServiceLocator current = new ServiceLocator();
        private readonly SystemObjectsFactory systemObjectsFactory = new SystemObjectsFactory();

        public static ServiceLocator GetCurrent()
        {
            return current;
        }

        public SystemObjectsFactory GetSystemObjectsFactory()
        {
            return systemObjectsFactory;
        }
    }
}

namespace FrameGeometry
{
    public interface IErrorsLogger
    {
        void LogError(Exception exception, string message);

        void LogWarning(Exception exception, string message);
    }
}

namespace Contracts
{
    /// <summary>
    /// Named log of a decoding component; also the errors logger the shared-memory classes take.
    /// </summary>
    public class Logger : Abstractions.ComponentLogger, FrameGeometry.IErrorsLogger
    {
        public Logger(string name) : base(name)
        {
        }

        public void Warning(Exception exception, string message)
        {
            Warn(exception, message);
        }

        public void LogInfo(string message)
        {
            Info(message);
        }

        public void LogError(Exception exception, string message)
        {
            Error(exception, message);
        }

        public void LogWarning(Exception exception, string message)
        {
            Warn(exception, message);
        }

        public void LogMessage(string message)
        {
            Info(message);
        }

        public void LogException(Exception exception, string message)
        {
            Error(exception, message);
        }

        public void DebugFormat(string message)
        {
            Info(message);
        }

        public void Trace(string message)
        {
            Info(message);
        }
    }

    /// <summary>
    /// Opens or creates named system mutexes.
    /// </summary>
    public class MutexProvider
    {
        public Mutex OpenOrCreate(string name, out bool createdNew)
        {
            return new Mutex(false, name, out createdNew);
        }

        public Mutex OpenOrCreate(string name)
        {
            bool createdNew;
            return OpenOrCreate(name, out createdNew);
        }
    }

    public class SystemMutexFactory
    {
        private static readonly SystemMutexFactory instance = new SystemMutexFactory();
        private readonly MutexProvider provider = new MutexProvider();

        public static SystemMutexFactory GetInstance()
        {
            return instance;
        }

        public MutexProvider GetMutexProvider()
        {
            return provider;
        }
    }
}

namespace BufferContracts
{
    /// <summary>A block of native memory: its start and length in bytes; disposing it gives its lock back.</summary>
    public interface NativeBufferBase : IDisposable
    {
        IntPtr Pointer { get; }

        int Length { get; }
    }
}
