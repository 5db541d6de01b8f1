/*
 * Writes debug dumps into files named after a dump name: source bytes go to name.src, result bytes
 * to name.res and extra data to name.meta, and each record usually starts with its length as 4
 * bytes. All of this depends on the static DumpEnabled flag, and the Write methods are also marked
 * Conditional on DUMP, so without that symbol calls to them are removed. The constructor opens the
 * .src and .res files, the .meta file is created on the first meta write, and Dispose closes all
 * three. The static DumpDirectory and DumpStreamToFile are shared helpers that belong to no
 * instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class StreamDumper : IDisposable
    {
        /// <summary>
        ///     Флаг отладчика
        /// </summary>
        private static bool _dumpEnabled;

        /// <summary>
        ///     Имя дампа
        /// </summary>
        private string _dumpName;

        /// <summary>
        ///     Папка для дампа
        /// </summary>
        private string _directoryPath;

        /// <summary>
        ///     Файловый поток данных
        /// </summary>
        private Stream _sourceStream;

        /// <summary>
        ///     Файловый поток результата
        /// </summary>
        private Stream _resultStream;

        /// <summary>
        ///     Файловый поток дополнительных данных
        /// </summary>
        private Stream _metaStream;

        /// <summary>
        /// Makes Dispose close the streams only once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Shared by all instances; DeviceDumper.WriteDeviceInfo sets it.
        /// </summary>
        private static string _dumpDirectory;

        /// <summary>
        ///     Флаг отладчика
        /// </summary>
        public static bool DumpEnabled
        {
            // The flag is static, so switching it affects every dumper at once; an instance built
            // while it was false opened no files.
            get => _dumpEnabled;
            set => _dumpEnabled = value;
        }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="context"></param>
        /// <param name="name"></param>
        public StreamDumper(string context, string name)
        {
            Open(context, name);
        }

        /// <summary>
        /// Returns without opening anything when dumping is off or context is null, which leaves
        /// the streams null; a null dumpName is rejected only when a context is given.
        /// </summary>
        protected void Open(string context, string dumpName)
        {
            if (!DumpEnabled)
            {
                return;
            }

            if (context == null)
            {
                return;
            }

            if (dumpName == null)
            {
                throw new ArgumentNullException(nameof(dumpName));
            }

            _directoryPath = context;
            _dumpName = dumpName;
            var dataFileName = $"{dumpName}.src";
            // File.Create overwrites existing files, so a second dumper with the same context and
            // name truncates the first dumper's files.
            _sourceStream = File.Create(Path.Combine(context, dataFileName));
            var resultFileName = $"{dumpName}.res";
            _resultStream = File.Create(Path.Combine(context, resultFileName));
        }

        /// <summary>
        ///     Дамп исходного буфера
        /// </summary>
        /// <param name="result"></param>
        /// <param name="isOnlyData"></param>
        [Conditional("DUMP")]
        public void WriteSourceBlock(ByteBuffer result, bool isOnlyData = true)
        {
            if (!DumpEnabled)
            {
                return;
            }
        }

        /// <summary>
        ///     Дамп исходных байт данных
        /// </summary>
        /// <param name="data"></param>
        /// <param name="beginIndex"></param>
        /// <param name="length"></param>
        /// <param name="additionalLenField"></param>
        [Conditional("DUMP")]
        public void WriteSourceBytes(byte[] data, int beginIndex, int length, bool additionalLenField = true)
        {
            if (!DumpEnabled)
            {
                return;
            }

            // A caller that passes false writes raw bytes with no length prefix, so a reader of
            // the .src file must know where those records end.
            if (additionalLenField)
            {
                // BitConverter uses the machine byte order, so on a little-endian host the length
                // 300 is written as 2C 01 00 00.
                var bytes = BitConverter.GetBytes(length);
                _sourceStream.Write(bytes, 0, bytes.Length);
            }

            _sourceStream.Write(data, beginIndex, length);
        }

        /// <summary>
        ///     Дамп результирующего буфера
        /// </summary>
        /// <param name="result"></param>
        [Conditional("DUMP")]
        public void WriteResultBlock(ByteBuffer result)
        {
            if (!DumpEnabled)
            {
                return;
            }
        }

        /// <summary>
        ///     Дамп результирующих байт данных
        /// </summary>
        /// <param name="data"></param>
        /// <param name="beginIndex"></param>
        /// <param name="length"></param>
        [Conditional("DUMP")]
        public void WriteResultBytes(byte[] data, int beginIndex, int length)
        {
            if (!DumpEnabled)
            {
                return;
            }

            // Result records always carry the length prefix, so each .res record takes 4 + length
            // bytes.
            var bytes = BitConverter.GetBytes(length);
            _resultStream.Write(bytes, 0, bytes.Length);
            _resultStream.Write(data, beginIndex, length);
        }

        [Conditional("DUMP")]
        public void WriteStreamInfo(ArchiveReadContext.ByteBuffer stream)
        {
            if (!DumpEnabled)
            {
                return;
            }
        }

        [Conditional("DUMP")]
        public void WriteMarker(ByteBuffer marker)
        {
            if (!DumpEnabled)
            {
                return;
            }
        }

        /// <summary>
        ///     Дамп дополнительных данных
        /// </summary>
        /// <param name="data"></param>
        /// <param name="beginIndex"></param>
        /// <param name="length"></param>
        [Conditional("DUMP")]
        public void WriteMetaBytes(byte[] data, int beginIndex, int length)
        {
            if (!DumpEnabled)
            {
                return;
            }

            // Created on first use, in the directory and under the name stored by Open.
            if (_metaStream == null)
            {
                var metaFileName = $"{_dumpName}.meta";
                _metaStream = File.Create(Path.Combine(_directoryPath, metaFileName));
            }

            var bytes = BitConverter.GetBytes(length);
            _metaStream.Write(bytes, 0, bytes.Length);
            _metaStream.Write(data, beginIndex, length);
        }

        /// <summary>
        ///     Файл расценивается в качестве ключевого кадра или нет
        /// </summary>
        /// <param name="isKey"></param>
        [Conditional("DUMP")]
        public void WriteBool(bool isKey)
        {
            if (!DumpEnabled)
            {
                return;
            }

            BitConverter.GetBytes(isKey);
        }

        /// <summary>
        ///     Дамп объекта
        /// </summary>
        /// <param name="target"></param>
        /// <param name="disposed"></param>
        [Conditional("DUMP")]
        public void WriteXmlOnce(object target, ref bool disposed)
        {
            if (!DumpEnabled)
            {
                return;
            }

            // The caller's flag, not this instance, records that the XML was written, so each flag
            // variable allows a single write of name.xml.
            if (!disposed)
            {
                var fileName = $"{_dumpName}.xml";
                using (var fs = File.Create(Path.Combine(_directoryPath, fileName)))
                {
                    // Serializes by the runtime type of target, which XmlSerializer requires to be
                    // public with a parameterless constructor.
                    var xmlSerializer = new XmlSerializer(target.GetType());
                    xmlSerializer.Serialize(fs, target);
                }

                disposed = true;
            }
        }

        /// <summary>
        ///     Освобождение ресурсов
        /// </summary>
        public void Dispose()
        {
            // The flag is checked first, so while dumping is off nothing is closed and _disposed
            // stays false.
            if (!DumpEnabled)
            {
                return;
            }

            if (_disposed)
            {
                return;
            }

            _disposed = true;
            // Errors while closing are logged and not rethrown; an exception skips the streams
            // after it in this block.
            try
            {
                _sourceStream?.Dispose();
                _resultStream?.Dispose();
                _metaStream?.Dispose();
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "File closing error");
            }
        }

        #region Static methods

        /// <summary>
        ///     Папка для дампа
        /// </summary>
        public static string DumpDirectory
        {
            get => _dumpDirectory;
            set => _dumpDirectory = value;
        }

        /// <summary>
        ///     Дамп потока в файл
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="stream"></param>
        /// <param name="length"></param>
        /// <param name="stopAtEndOfStream"></param>
        public static void DumpStreamToFile(string fileName, Stream stream, int length, bool stopAtEndOfStream = false)
        {
            // Copies exactly length bytes from the current position of stream, in chunks of up to
            // 10 KB, into a newly created file.
            using (var dumpFile = File.Create(fileName))
            {
                var buffer = new byte[1024 * 10];
                var index = 0;
                while (index < length)
                {
                    // Never asks for more than what remains: a length of 25000 reads 10240, then
                    // 10240, then 4520 bytes.
                    var num = stream.Read(buffer, 0, Math.Min(buffer.Length, length - index));
                    // A zero read before length bytes means the stream ended early; with
                    // stopAtEndOfStream the partial file is kept, and otherwise
                    // EndOfStreamException is thrown and the partial file stays on disk.
                    if (num == 0)
                    {
                        if (stopAtEndOfStream)
                        {
                            return;
                        }

                        throw new EndOfStreamException(
                            "The end of the stream is achieved when you try to write a dump to a file");
                    }

                    index += num;
                    dumpFile.Write(buffer, 0, num);
                }
            }
        }

        #endregion
    }
}
