/*
 * Returns a WindowedStreamWriter over the given stream, passing the retry count and delay through
 * unchanged; IsSupported reports true.
 */
using System.IO;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class StreamReaderFactory: IStreamReaderFactory
    {
        public IStreamReader CreateReader(Stream stream, int retryCount = 5, int msDelay = 0)
        {
            return new WindowedStreamWriter(stream, retryCount, msDelay);
        }

        public bool IsSupported()
        {
            return true;
        }
    }
}
