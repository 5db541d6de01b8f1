/*
 * Connects the native FFmpeg custom IO layer to managed code. CustomIoFabric registers an open
 * callback and a segment callback with a native factory. On open it creates a WritableMemoryIo and
 * hands native code a handle whose opaque pointer is a GCHandle to that instance. When a segment
 * completes it recovers the instance, takes its bytes and disposes it; for chunk IO it also wraps
 * the bytes in an HlsChunk, with capture times from the TimeMapper, and passes that to the packet
 * handler. NativeIoBase owns the native IO handle and its read, write and seek callbacks, and
 * FileIoInstance backs those callbacks with a file stream.
 */
using SymeZo.Hls.FFmpeg.Interop;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace CameraStreamsStatistics
{
    internal abstract class NativeIoBase : IDisposable
    {
        protected readonly IPacketHandler sink;

        protected readonly int flags;

        protected readonly string instanceName;

        /// <summary>
        /// The delegates are stored in fields so they stay reachable for as long as native code may
        /// call them; they are dropped only in Dispose(true).
        /// </summary>
        private IoReadCallback readCallback;

        private WriteCallback writeCallback;

        private IoSeekCallback seekCallback;

        private IntPtr handle;

        private bool disposed;

        ~NativeIoBase()
        {
            this.Dispose(false);
        }

        public abstract byte[] GetBytes();

        protected NativeIoBase(IntPtr fabricHandle, IPacketHandler sink, int flags, string name)
        {
            instanceName = name;
            this.sink = sink;
            this.flags = flags;
            readCallback = ReadNative;
            writeCallback = WriteNative;
            seekCallback = SeekNative;
            // Registration happens in the base constructor, before any derived constructor body
            // runs, so derived fields such as FileIoInstance.stream are not yet set at this point.
            FfmpegCustomIo.CustomIoCreate(fabricHandle, ref handle, flags, writeCallback, readCallback, seekCallback);
        }

        protected abstract int ReadNative(IntPtr opaque, IntPtr buffer, int size);

        protected abstract int WriteNative(IntPtr opaque, IntPtr buffer, int size);

        protected abstract long SeekNative(IntPtr opaque, long offset, int whence);

        public static NativeIoBase FromHandle(IntPtr ioHandle)
        {
            var opaque = IntPtr.Zero;
            FfmpegCustomIo.CustomIoGetManagedOpaque(ref ioHandle, ref opaque);
            // Frees the GCHandle created by ToHandle, so each ToHandle must be matched by exactly
            // one FromHandle; a second call on the same opaque pointer would use a freed handle.
            var gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(opaque);
            var instance = gCHandle.Target as NativeIoBase;
            gCHandle.Free();
            return instance;
        }

        public static IntPtr ToHandle(NativeIoBase instance)
        {
            var ioHandle = instance.GetHandle();
            // A Normal GCHandle keeps the instance reachable while only native code refers to it,
            // until FromHandle frees it.
            var opaque = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(instance, System.Runtime.InteropServices.GCHandleType.Normal));
            FfmpegCustomIo.CustomIoSetManagedOpaque(ref ioHandle, ref opaque);
            return ioHandle;
        }

        public string GetInstanceName()
        {
            return instanceName;
        }

        public IntPtr GetHandle()
        {
            return handle;
        }

        public void ReadProbe()
        {
            IntPtr intPtr = IntPtr.Zero;
            try
            {
                var array = new byte[1024];
                // Marshal.SizeOf of a byte is 1, so 1024 zeroed bytes are copied to unmanaged
                // memory and passed to the native test read.
                int num = System.Runtime.InteropServices.Marshal.SizeOf(array[0]) * array.Length;
                intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(num);
                System.Runtime.InteropServices.Marshal.Copy(array, 0, intPtr, array.Length);
                FfmpegCustomIo.CustomIoTestRead(handle, intPtr, Convert.ToUInt32(num));
            }
            finally
            {
                // FreeHGlobal does nothing for IntPtr.Zero, so this line also works when
                // allocation threw before intPtr was set.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
            }
        }

        public void WriteProbe()
        {
            var intPtr = IntPtr.Zero;

            try
            {
                var array = new byte[1024];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = 9;
                }

                var size = System.Runtime.InteropServices.Marshal.SizeOf(array[0]) * array.Length;
                intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                System.Runtime.InteropServices.Marshal.Copy(array, 0, intPtr, array.Length);
                FfmpegCustomIo.CustomIoTestWrite(handle, intPtr, Convert.ToUInt32(size));
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // free managed objects here
                readCallback = null;
                writeCallback = null;
                seekCallback = null;
            }

            // free unmanaged objects here
            FfmpegCustomIo.CustomIoRelease(ref handle);

            disposed = true;
        }
    }

    internal class CustomIoFabric : IDisposable
    {
        ~CustomIoFabric()
        {
            Dispose(false);
        }

        public CustomIoFabric(IPacketHandler packetHandler, string name, TimeMapper timeMapper)
        {
            this.timeMapper = timeMapper;
            this.packetHandler = packetHandler;
            openCallback = CreateInstance;
            segmentCallback = ProduceChunk;
            // The name is copied to unmanaged ANSI memory owned by this object, and Dispose frees
            // it only after the native factory that received it is released.
            namePtr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(name);
            FfmpegIoNative.CustomIoFactoryCreate(ref fabricHandle, openCallback, segmentCallback, namePtr);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // free managed objects here
                openCallback = null;
                segmentCallback = null;
            }

            // free unmanaged objects here
            FfmpegIoNative.CustomIoFactoryRelease(ref fabricHandle);

            System.Runtime.InteropServices.Marshal.FreeHGlobal(namePtr);

            disposed = true;
        }

        public void Start()
        {
            FfmpegIoNative.CustomIoFactoryTestCreateCustomIo(fabricHandle);
        }

        public IntPtr GetHandle()
        {
            return fabricHandle;
        }

        protected int CreateInstance(ref IntPtr instanceHandle, IntPtr namePointer, IoType ioType)
        {
            var text = string.Empty;
            try
            {
                // Native code calls this for each IO it opens. The returned handle carries a
                // GCHandle to the new WritableMemoryIo, which ProduceChunk later frees. Failures
                // are logged and rethrown to the native caller.
                text = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(namePointer);
                var instance = new WritableMemoryIo(fabricHandle, packetHandler, text, ioType);
                instanceHandle = NativeIoBase.ToHandle(instance);
            }
            catch (Exception ex)
            {
                Imaging.Log.Error(ex, $"Custom io fabric, produce instance.name {text} iotype {ioType}");
                throw;
            }

            return 0;
        }

        protected int ProduceChunk(ref IntPtr instanceHandle, double durationMs, IoType ioType, long startPts, long endPts, int segmentFlags)
        {
            try
            {
                // Recovering the instance frees its GCHandle, and the caller's handle is then
                // zeroed. The using block disposes the instance and its native IO handle once its
                // bytes and name are taken.
                using (var instance = NativeIoBase.FromHandle(instanceHandle))
                {
                    instanceHandle = IntPtr.Zero;
                    var memoryIo = instance as WritableMemoryIo;
                    var data = memoryIo.GetBytes();
                    var name = memoryIo.GetInstanceName();

                    if (ioType == IoType.Chunk)
                    {
                        // Both times default to now. If the TimeMapper has no entry for either
                        // pts, the exception is swallowed and the chunk is still delivered with
                        // these current times. IO types other than Chunk are disposed without
                        // producing a chunk.
                        var startTime = DateTime.Now;
                        var endTime = DateTime.Now;
                        try
                        {
                            timeMapper.GetTimeRange(startPts, endPts, out startTime, out endTime);
                        }
                        catch (Exception)
                        {
                        }

                        var chunk = new HlsChunk(name, data, durationMs, startTime, endTime, segmentFlags);
                        packetHandler.HandlePacket(chunk);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and 0 is still returned, so failures never propagate back into
                // native code from here.
                Imaging.Log.Error(ex, $"Custom io fabric, destroy instance. Call params segment duration ms: {durationMs} iotype: {ioType}segment start pts: {startPts} segment end pts: {endPts} segment flags {segmentFlags} ");
            }
            return 0;
        }

        private readonly IPacketHandler packetHandler;

        private IoOpenCallback openCallback;

        private SegmentCallback segmentCallback;

        private IntPtr namePtr;

        private IntPtr fabricHandle;

        private bool disposed;

        private readonly TimeMapper timeMapper;
    }

    internal sealed class FileIoInstance : NativeIoBase
    {
        private readonly FileStream stream;

        private bool disposed;
        
        public FileIoInstance(System.IntPtr fabricHandle, IPacketHandler sink, int flags, string path, string name) : base(fabricHandle, sink, flags, name)
        {
            var mode = FileMode.Open;
            var access = FileAccess.Read;
            // Any nonzero flags value opens the file for read-write and creates it if missing;
            // zero opens an existing file read-only.
            if (Convert.ToBoolean(this.flags))
            {
                mode = FileMode.OpenOrCreate;
                access = FileAccess.ReadWrite;
            }

            stream = new FileStream(path, mode, access);
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    stream.Close();
                    stream.Dispose();
                }

                disposed = true;
            }

            // The base call runs on every Dispose, and the base class guards against releasing the
            // native handle twice.
            base.Dispose(disposing);
        }

        protected override long SeekNative(IntPtr opaque, long offset, int whence)
        {
            // Clears bit 0x20000 from whence. A remaining value of 65536 returns the file length
            // without moving. Other values are cast to SeekOrigin (0 Begin, 1 Current, 2 End).
            whence &= -131073;

            if (whence == 65536)
            {
                return stream.Length;
            }

            return stream.Seek(offset, (SeekOrigin)whence);
        }

        protected override int ReadNative(IntPtr opaque, IntPtr buffer, int size)
        {
            // The request is capped by the whole file length rather than by the bytes remaining;
            // for example, size 4096 on a 1000-byte file asks for at most 1000. Stream.Read
            // returns fewer bytes near the end and 0 at end of file, and that count is returned as
            // is.
            long count = Math.Min((long)size, stream.Length);
            var array = new byte[count];
            int read = stream.Read(array, 0, Convert.ToInt32(count));
            if (read > 0)
            {
                System.Runtime.InteropServices.Marshal.Copy(array, 0, buffer, read);
                return read;
            }

            return read;
        }

        protected override int WriteNative(IntPtr opaque, IntPtr buffer, int size)
        {
            // Copies the native buffer into a managed array and writes all of it, so the method
            // always reports size bytes written.
            var array = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(buffer, array, 0, size);
            stream.Write(array, 0, size);
            return size;
        }

        public override byte[] GetBytes()
        {
            throw new NotSupportedException();
        }
    }
}
