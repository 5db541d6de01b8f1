using System;
using System.IO;

namespace ArchiveStorage
{
    /// <summary>
    /// Represents a readable-writable archive stream on HDD
    /// </summary>
    internal class ReadWriteFileStream : IArchiveStream, IDisposable, IArchiveWriter
    {
        private FileStream _fileStream;
        private long _position;
        private long _length;
        private bool _isDisposed;

        /// <summary>
        /// Gets an object that can read / write the stream
        /// </summary>
        public static IArchiveStream OpenRead(string filePath, int bufferSize = 4096)
        {
            // Read mode opens an existing file only, so the length and recovery flag play no part
            // here.
            return new ReadWriteFileStream(false, filePath, 0, false, bufferSize);
        }

        /// <summary>
        /// Gets an object that can read / write the stream
        /// </summary>
        public static IArchiveWriter CreateWrite(string filePath, long subFileLength, bool fileRecoveringMode, int bufferSize)
        {
            // subFileLength becomes the initial file length. With fileRecoveringMode the file must
            // already exist; without it, the file must not exist yet.
            return new ReadWriteFileStream(true, filePath, subFileLength, fileRecoveringMode, bufferSize);
        }
        
        /// <summary>
        /// An object to effectively synchronize operations from multiple threads
        /// </summary>
        private readonly object _objLocker = new object();
        
        /// <summary>
        /// Actionable thread FileStream
        /// </summary>
        private ReadWriteFileStream(bool createNew, string filePath, long subFileLength, bool fileRecoveringMode, int bufferSize)
        {
            lock (_objLocker)
            {
                /*
                 * Must do parsing and execution only in a critical section, because between the instructio Exists (File / Directory) and its execution (File / Directory)
                 * possible to be executed in another thread, code that changed the file system
                 */
                try
                {
                    /*
                     * If you make decisions in each request and use the previous method, the processing time is 0.075 ms,
                     * Especially because of the Directory.Exists and File.Exists workaround
                     */
                    if (createNew)
                    {
                        /*
                         * Creates a folder for the file, because in the recovery of the file, files are sometime sought in the file to 0 bytes long-term
                         * long, and folders are removed, and if the folder can not be created to initiate the file, it is necessary to create it,
                         * thus there is a certainty that the folder will also exist with the file.
                         * Experience is that moving the instructions for creating a folder here is about 20 ms faster than initiating a stream
                         */
                        SlowOperationLogger osiHighPerfTimer = new SlowOperationLogger(1500);
                        osiHighPerfTimer.Start("");
                        var dirPath = Path.GetDirectoryName(filePath);

                        // GetDirectoryName returns an empty string or null for a bare file name or
                        // a root path, and CreateDirectory would throw on those.
                        if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                        {
                            Directory.CreateDirectory(dirPath);
                        }

                        osiHighPerfTimer.Stop("Path.GetDirectoryName+Directory.CreateDirectory");

                        osiHighPerfTimer.Start("");
                        _fileStream = fileRecoveringMode
                                          /*
                                           * If a file is opened in FileMode.Open mode, the network file system must refresh, and the file can be shortened to 0 bytes,
                                           * This may be the reason the file can be opened in FileMode.CreateNew rather than FileMode.Open generally <- no more verified
                                           * If the file is not recovered, CreateNew (the fast file can not have the same file name) has the advantage that in the case
                                           * file accessioned but is not over, the file remains, ie it can be seen, which has the advantage for Troubleshooting
                                           *
                                           * fileStream is initialized here with 0 byte long-term long, so an initial correction will be made afterwards
                                           *
                                           * Process 500KB for 10 ms
                                           */
                                          ? new FileStream(filePath, FileMode.Open, FileAccess.Write, FileShare.Read, bufferSize)
                                          : new FileStream(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.Read, bufferSize);
                        osiHighPerfTimer.Stop("new FileStream");

                        osiHighPerfTimer.Start("");
                        // In recovery mode this truncates or extends the existing file to
                        // subFileLength; in create mode it pre-sizes the new empty file. _length
                        // only mirrors the stream after this call succeeds.
                        _fileStream.SetLength(subFileLength);
                        _position = 0;
                        _length = subFileLength;
                        osiHighPerfTimer.Stop("_fileStream.SetLength");
                    }
                    else
                    {
                        /*
                         * Length is required to be read with FileLength (CommonBackup for HDD)
                         * Capacity bit is not insured whether in any other way it can store formation of size in general
                         */
                        _fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, bufferSize);
                        _position = 0;
                        // The length is read once at open, so growth made later through a writer
                        // instance is not seen by this reader.
                        _length = _fileStream.Length;
                    }
                }
                catch (Exception ex)
                {
                    ArchiveLogs.ErrorLog.Write(ex, $@"Could not open / create a stream along the way = {filePath}, Length in bytes = {subFileLength}, File recovery mode = {(fileRecoveringMode ? @"Yes" : @"No")}");

                    // A failed read-only open never deletes anything; only a file being created or
                    // recovered is removed on failure.
                    if (!createNew)
                    {
                        throw;
                    }

                    try
                    {
                        // _fileStream stays null when the FileStream constructor itself threw, for
                        // example because CreateNew found an existing file.
                        if (_fileStream != null)
                        {
                            _fileStream.Dispose();

                            // The file is removed only when this instance opened it. In recovery
                            // mode this also deletes the pre-existing file that was being recovered.
                            File.Delete(filePath);
                        }
                    }
                    catch (Exception ex2)
                    {
                        ArchiveLogs.ErrorLog.Write(ex2, $@"Could not remove unsuccessfully created flow along the way {filePath}");
                    }

                    // The original exception is always rethrown; a failure during cleanup is only
                    // logged so it does not hide the first error.
                    throw;
                }
            }


        }

        /// <summary>
        /// Closes the stream object and releases allacquisitional resources
        /// </summary>
        public void Dispose()
        {
            // The timer starts before the lock, so the first logged interval includes the time
            // spent waiting for another thread to release it.
            var osiHighPerfTimer = new SlowOperationLogger(1500);
            osiHighPerfTimer.Start("");

            lock (_objLocker)
            {
                // In possible situation we are able to try to Dispose the object twice

                osiHighPerfTimer.Stop("ReadWriteStreamHdd.Dispose Waiting Lock _objLocker");

                // A second Dispose call returns here without touching the stream.
                if (_isDisposed)
                {
                    return;
                }

                // The flag is set before the stream is closed, so even if FileStream.Dispose
                // throws, later calls see the object as disposed and get ObjectDisposedException.
                _isDisposed = true;

                try
                {
                    if (_fileStream != null)
                    {
                        osiHighPerfTimer.Start("");
                        _fileStream.Dispose();
                        _fileStream = null;
                        osiHighPerfTimer.Stop("FileStream.Dispose();");
                    }
                }
                catch (Exception ex)
                {
                    ArchiveLogs.ErrorLog.Write(ex, @"Could not execute Dispose");
                }
            }
        }

        /// <summary>
        /// Gets cursor position in the stream
        /// </summary>
        public long Position()
        {
            lock (_objLocker)
            {
                VerifyAccessible();

                return _position;
            }
        }

        /// <summary>
        /// Sets cursor position in the stream
        /// </summary>
        public void SetPosition(long value)
        {
            lock (_objLocker)
            {
                VerifyAccessible();

                // _position is a cached copy of the stream position. It is only correct while all
                // seeks, reads and writes go through this class, and the seek is skipped when the
                // value is unchanged.
                if (_position != value)
                {
                    // Long term long long FileStream does not do, so it is not necessary

                    _fileStream.Position = value;
                    _position = value;
                }
            }
        }

        /// <summary>
        /// Gets the stream size in bytes
        /// </summary>
        public long Capacity()
        {
            lock (_objLocker)
            {
                VerifyAccessible();

                // This returns the cached length, not a fresh FileStream.Length query.
                return _length;
            }
        }

        /// <summary>
        /// It writes byte array to stream
        /// </summary>
        /// <param name="bytes">Binary array to write</param>
        /// <param name="offset">Start of writing</param>
        /// <param name="count">Number of recordable bytes</param>
        public void WriteBuffer(byte[] bytes, int offset, int count)
        {
            lock (_objLocker)
            {
                VerifyAccessible();
                
                _fileStream.Write(bytes, offset, count);

                // FileStream.Write either writes all count bytes or throws, so advancing by count
                // keeps the cache in step with the stream.
                _position += count;
            }
        }

        /// <summary>
        /// Changes the stream length to the values submitted as an argument
        /// </summary>
        /// <param name="length">New length</param>
        public void SetLength(long length)
        {
            lock (_objLocker)
            {
                VerifyAccessible();

                _fileStream.SetLength(length);
                // _length changes only after the file was resized, so a failed SetLength leaves
                // the cached length unchanged.
                _length = length;
            }
        }

        /// <summary>
        /// From the stream it reads the requested number of bytes
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            lock (_objLocker)
            {
                VerifyAccessible();

                var bytes = new byte[count];
                var read = _fileStream.Read(bytes, 0, count);
                _position += read;

                // Read may legally return fewer bytes than asked, for example at end of file. This
                // is treated as an error, and _position is advanced only by the bytes read.
                if (read != count)
                {
                    throw new IOException($@"The desired number of bytes could not count, you need to count byte = {count}considered byte = {read}");
                }

                return bytes;
            }
        }

        /// <summary>
        /// Check if it is closed
        /// </summary>
        private void VerifyAccessible()
        {
            // Every public member except Dispose calls this inside the lock, so the check and the
            // following stream access cannot interleave with Dispose.
            if (_isDisposed)
            {
                throw new ObjectDisposedException("ReadWriteStream");
            }
        }
    }
}
