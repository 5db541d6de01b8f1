/*
 * Passes the pool size and per-buffer size straight to BufferManager.CreateBufferManager behind
 * the factory interface.
 */
using System.ServiceModel.Channels;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class BufferManagerFactory : IBufferManagerFactory
    {
        public BufferManager CreateBufferManager(long maxBufferPoolSize, int maxBufferSize)
        {
            return BufferManager.CreateBufferManager(maxBufferPoolSize, maxBufferSize);
        }
    }
}
