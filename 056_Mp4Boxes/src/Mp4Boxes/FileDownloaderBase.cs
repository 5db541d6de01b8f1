using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Basic.Device.Storage.SD;
using Basic.Exceptions;

namespace Mp4Boxes
{
    /// <summary>
    /// Downloads archive fragments on one worker thread into a bounded queue, read with TryGetFile.
    /// </summary>
    public abstract class FileDownloaderBase
    {
        private ArchiveReadContext.BufferPool _pool;

        private ThreadWorker _worker;

        private ChunkedBuffer _fileAccumulator;

        /// <summary>
        /// Order matters for WaitAny: a queued file is index 0, completion or error is index 1.
        /// </summary>
        private readonly WaitHandle[] _events;

        /// <summary>
        ///     Ожидается первый загруженный файл
        /// </summary>
        private bool _isFirstFile;

        /// <summary>
        ///     Файлы для загрузки закончились
        /// </summary>
        private bool _allFilesListed;

        /// <summary>
        ///     Поток загрузки завершился с ошибкой
        /// </summary>
        private bool _hasError;

        /// <summary>
        ///     Загрузчик остановлен
        /// </summary>
        private bool _isStopped;

        /// <summary>
        ///     Количество буферов для загрузки
        /// </summary>
        protected abstract int GetBufferCount();

        /// <summary>
        ///     Получить запрос к серверу для определенного файла
        /// </summary>
        /// <param name="dumpFile"></param>
        /// <returns></returns>
        protected abstract IStreamProvider CreateRequest(ArchiveFragmentDescriptor dumpFile);

        /// <summary>
        ///     Получить список файлов
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        protected abstract List<ArchiveFragmentDescriptor> GetNextFiles(DateTime date);

        /// <summary>
        ///     Загруженные файлы
        /// </summary>
        private readonly QueueBuffer<DownloadedFile> priorityQueue = new QueueBuffer<DownloadedFile>(1, false, false);

        /// <summary>
        ///     Эвент требующейся работы
        /// </summary>
        private readonly ManualResetEvent eventWork = new ManualResetEvent(false);

        /// <summary>
        ///     Эвент завершения работы выполнения загрузки
        /// </summary>
        private readonly ManualResetEvent eventProcessingIsComplete = new ManualResetEvent(false);

        /// <summary>
        ///     Буфер чтения ответа сервера
        /// </summary>
        private readonly byte[] _additionalBuffer = new byte[1024 * 1024 * 4];

        /// <summary>
        /// Queue starts with capacity 1 until the first file sets the real capacity.
        /// </summary>
        protected FileDownloaderBase()
        {
            _events = new WaitHandle[] {priorityQueue.GetWaitHandle(), eventProcessingIsComplete};
        }

        /// <summary>
        ///     Логика загрузки файлов
        /// </summary>
        /// <param name="dumpFiles"></param>
        private void LoadFiles(IEnumerable<ArchiveFragmentDescriptor> dumpFiles)
        {
            foreach (var item in dumpFiles)
            {
                // Checked per file so Stop ends the loop between downloads.
                if (_isStopped)
                {
                    return;
                }

                ArchiveReadContext.ByteBuffer resultFileResponse;
                try
                {
                    resultFileResponse = DownloadFile(item);
                    if (resultFileResponse == null)
                    {
                        throw new NoNullAllowedException("File download method returned null");
                    }
                }
                catch (FileUnavailableException ex)
                {
                    LogHelper.LogError(ex, $"An error occurred when downloading the file: {item.MediaPath} - File not available");
                    continue;
                }

                // Capacity is sized once, from the first file that downloaded successfully.
                if (_isFirstFile)
                {
                    _isFirstFile = false;
                    AdjustQueueCapacity(resultFileResponse);
                }

                // The queue item holds its own share, so this reference is released right after
                // queuing.
                using (resultFileResponse)
                {
                    priorityQueue.Write222(new DownloadedFile(item, resultFileResponse));
                }

                // Если файлов на загрузку становится более половины, которые может хранить очередь за 1 раз, то подождем
                while (priorityQueue.Count > priorityQueue.Capacity / 2)
                {
                    eventWork.Reset();
                    if (priorityQueue.Count > priorityQueue.Capacity / 2)
                    {
                        eventWork.WaitOne();
                    }
                }
            }
        }

        /// <summary>
        ///     Загрузка файлов
        /// </summary>
        /// <param name="context"></param>
        private void ThreadMethod(CancellationContext context)
        {
            try
            {
                // State holds the start time given to Start.
                var actualTimestamp = (DateTime) context.State;
                // Pool and accumulator are created on the first run and reused by later runs.
                if (_pool == null)
                {
                    var bufferCount = GetBufferCount();
                    // Four buffers per reported buffer count, e.g. 8 -> pool of 32.
                    _pool = SettingsProvider.GetSettings().CreateBufferPool(bufferCount * 4, bufferCount);
                    _fileAccumulator = new ChunkedBuffer(bufferCount);
                }

                var token = context.Token;
                while (!token.IsCancellationRequested && !_isStopped)
                {
                    var files =
                        GetNextFiles(actualTimestamp); // На каждом проходе получаем актуальный список файлов
                    // Получение списка файлов завершилось c ошибкой
                    if (files == null)
                    {
                        throw new NoNullAllowedException("The method of obtaining a list of files for downloads returned NULL");
                    }

                    // Файлы для загрузки закончились
                    if (files.Count == 0)
                    {
                        // An empty list means the archive is exhausted; the reader gets
                        // NoMoreFiles once the queue drains.
                        _allFilesListed = true;
                        eventProcessingIsComplete.Set();
                        break;
                    }

                    LoadFiles(files); // Обработка полученного списка файлов

                    // Получим метку окончания последнего файла
                    actualTimestamp = files.Last().EndTime;
                }
            }
            catch (Exception e)
            {
                // Any other failure flags an error and wakes the reader so it throws instead of
                // waiting for a timeout.
                if (!(e is ThreadAbortException))
                {
                    _hasError = true;
                    eventProcessingIsComplete.Set();
                }

                LogHelper.LogError(e, "An error occurred in the file download stream");
            }
        }

        /// <summary>
        ///     Задать емкость очереди по размеру файла
        /// </summary>
        /// <param name="file"></param>
        private void AdjustQueueCapacity(ArchiveReadContext.ByteBuffer file)
        {
            // Очередь вмещает около 32Мб файлов
            priorityQueue.Capacity = 1024 * 1024 * 32 / file.GetLength();
            if (priorityQueue.Capacity == 0)
            {
                priorityQueue.Capacity = 1;
            }
        }

        /// <summary>
        ///     Запуск загрузчика
        /// </summary>
        public void Start(DateTime startDt)
        {
            // Инициируем работу требуемых объектов
            _hasError = false;
            _isFirstFile = true;
            _allFilesListed = false;
            eventProcessingIsComplete.Reset();
            _isStopped = false;

            _worker = ThreadWorker.StartWithStateAndName(startDt, new WorkerThreadDelegate(ThreadMethod), "FileDownloader");
        }

        /// <summary>
        ///     Остановка активных процессорв загрузчика
        /// </summary>
        public void Stop()
        {
            if (_isStopped)
            {
                return;
            }

            _isStopped = true;
            // Drops queued files so the worker is not left waiting behind a full queue.
            priorityQueue.Reset();
            // Для остановки потока загрузки сразу
            eventWork.Set();
            // Waits up to 15 seconds, then stops the worker forcibly.
            if (_worker != null && !_worker.WaitFor(15000)) _worker.Stop();

            // The pool is disposed only after the worker has ended, as the worker allocates from
            // it.
            if (_pool != null)
            {
                ((IDisposable) _pool).Dispose();
                _pool = null;
            }
        }

        /// <summary>
        ///     Загрузка файла в виде потока
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private ArchiveReadContext.ByteBuffer DownloadFile(ArchiveFragmentDescriptor file)
        {
            int result;

            // The response is read fully into the accumulator before a buffer is allocated.
            using (var stream = CreateRequest(file).OpenStream()
                                ?? throw new NoNullAllowedException(
                                    "GetResponseStream returned NULL")) // Получаем поток ответа
            {
                while ((result = stream.Read(_additionalBuffer, 0, _additionalBuffer.Length)) != 0)
                {
                    _fileAccumulator.AppendRange(_additionalBuffer, 0, result);
                }

                // No bytes at all means the fragment is skipped rather than failing the download.
                if (_fileAccumulator.Length == 0)
                {
                    throw new FileUnavailableException();
                }

                // Обнаружен разрыв потока c сервера при получении очередного файла
                if (_fileAccumulator.Length < file.FileSize)
                {
                    throw new ConnectionException("There was a break when the file is injected");
                }
            }

            var fileReader = _fileAccumulator.ToSegment();
            // Copies the accumulated bytes into a pooled buffer.
            return _pool.AllocateWhenNecessary(fileReader.BufferBytes, fileReader.GetFirstPosition(),
                fileReader.GetLength());
        }

        public DownloadStatus TryGetFile(out DownloadedFile fileItem)
        {
            // Default wait is 60 seconds.
            return TryGetFile(60000, out fileItem);
        }

        public DownloadStatus TryGetFile(int timeout, out DownloadedFile fileItem)
        {
            fileItem = null;

            // 258 is WaitHandle.WaitTimeout.
            if (WaitHandle.WaitAny(_events, timeout) == 258)
            {
                throw new TimeoutException("Could not get the following file");
            }

            // The flow of download is completed with an error
            if (_hasError)
            {
                throw new FileDownloaderException("An error occurred in the file injection stream");
            }

            // If the queue is empty and the method of obtaining files is completed
            if (priorityQueue.Count == 0 && _allFilesListed)
            {
                return DownloadStatus.NoMoreFiles;
            }

            // Reached when a file is queued or the worker stopped while files remain.
            fileItem = priorityQueue.Wait();
            if (fileItem == null)
            {
                throw new NullReferenceException("Read the zero element from the queue");
            }

            // Lets a worker blocked on backpressure recheck the queue size.
            eventWork.Set();
            return DownloadStatus.Success;
        }
    }
}
