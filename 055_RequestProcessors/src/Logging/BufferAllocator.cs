using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using RequestProcessors;

namespace Logging
{
    /// <summary>Gives byte segments for packets and frames (new arrays; Wrap takes an existing one).</summary>
    public class BufferAllocator : System.IDisposable
    {
        public void Dispose()
        {
        }

        public ByteSegment Allocate(int size) => new ByteSegment(size);
        public ByteSegment AllocArraySlice(int size) => new ByteSegment(size);
        public ByteSegment Wrap(byte[] data) => new ByteSegment(data);
        public ByteSegment Take(byte[] data) => new ByteSegment(data);
    }
}

namespace ServerCore
{
    public static class BufferAllocatorFactory
    {
        /// <summary>An allocator for one connection's sends (total and block sizes are limits the pool would keep; arrays are new).</summary>
        public static Logging.BufferAllocator CreateDataSenderAllocator(long totalBytes, int blockBytes) => new Logging.BufferAllocator();
    }
}
