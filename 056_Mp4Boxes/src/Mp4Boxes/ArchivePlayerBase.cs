using System;
using System.IO;
using System.Threading;
using Gardalor.IpDevices.Storage.Archive;
using Basic.Exceptions;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Frames;
using Gardalor.Frames.Video;
using Gardalor.Frames.Sound;
using Basic.Parsing.ContentLevel;

namespace Mp4Boxes
{
    /// <summary>
    ///     Класс общей реализации провайдера архива
    /// </summary>
    public abstract class ArchivePlayerBase : CameraStreamBase
    {
        #region Переменные

        /// <summary>
        ///     Обработчик кадров
        /// </summary>
        private readonly FrameRateLimiter frameRateLimiter;

        /// <summary>
        ///     Время начала текущего фрагмента
        /// </summary>
        private DateTime fragmentStartTime;

        /// <summary>
        ///     Разница между временем первого принятого кадра и START на камере
        /// </summary>
        private TimeSpan frameOffset;

        /// <summary>
        ///     Объект соединения с устройством
        /// </summary>
        private FileDownloaderBase downloader;

        /// <summary>
        ///     Парсер архивных фреймов
        /// </summary>
        private VideoDecoder decoder;

        /// <summary>
        ///     Настройки кодека
        /// </summary>
        private CodecSettings codecSettings;

        /// <summary>
        ///     Поисковик начала архива
        /// </summary>
        private ArchivePlaybackCursor<ArchiveFragment> playbackCursor;

        /// <summary>
        ///     Поставщик данных о фалах и путей доступа к ним
        /// </summary>
        private ArchiveFragmentProvider fragmentProvider;

        /// <summary>
        ///     Параметры соединения
        /// </summary>
        private readonly ArchiveSubStreamParameters archiveParameters;

        /// <summary>
        ///     Является ли фрейм первым принятым
        /// </summary>
        protected bool needsSeek;

        /// <summary>
        ///     Последняя позиция
        /// </summary>
        protected DateTime currentTime;

        #endregion
        #region Методы, предназначенные для переопределения в наследниках

        /// <summary>
        ///     Определить режим обновления текущей позиции
        /// </summary>
        protected abstract bool ShouldUpdateCurrentTime();

        /// <summary>
        ///     Построить загрузчик файлов
        /// </summary>
        public abstract FileDownloaderBase CreateDownloader();

        /// <summary>
        ///     Построить провайдер списка файлов архива
        /// </summary>
        protected abstract ArchiveFragmentProvider CreateFragmentProvider();

        /// <summary>
        ///     Построить настройки кодека
        /// </summary>
        protected abstract CodecSettings CreateCodecSettings();

        /// <summary>
        ///     Построить парсер медиа файла
        /// </summary>
        protected abstract IFrameReader OpenFragmentReader(
            ArchiveReadContext.ByteBuffer buffer);

        #endregion
        #region Конструкторы

        /// <summary>
        ///     Класс общей реализации провайдера архива
        /// </summary>
        /// <param name="connectionParameters">Параметры соединения</param>
        /// <param name="parameters">Параметры подключения к провайдеру</param>
        protected ArchivePlayerBase(ConnectionParameters connectionParameters, ArchiveSubStreamParameters parameters) : base(connectionParameters, parameters)
        {
            // Decoded frames are paced by the requested speed before PublishPrimaryFrame sends
            // them on.
            frameRateLimiter =new FrameRateLimiter(parameters.Speed, PublishPrimaryFrame);
            archiveParameters = parameters;
        }

        #endregion
        #region Переопределенные методы

        /// <summary>
        ///     Проведить последние подготовке перед приемом кадров
        /// </summary>
        protected override bool _ConnectRoutine(CancellationToken cancellationToken)
        {
            InitializeComponents();
            // Reading Position runs the fragment search, so connecting fails with
            // EndOfArchiveException when the archive is empty.
            currentTime = playbackCursor.Position;
            // The first fragment processed must be moved forward to currentTime.
            needsSeek = true;
            downloader.Start(currentTime);
            return true;
        }

        /// <summary>
        ///     Построить объекты парсинга
        /// </summary>
        protected void InitializeComponents()
        {
            // The downloader, fragment provider and codec settings are created once and reused
            // across reconnects. The cursor is built anew on every call.
            if (downloader == null)
            {
                downloader = CreateDownloader();
            }

            if (fragmentProvider == null)
            {
                fragmentProvider = CreateFragmentProvider();
            }

            if (codecSettings == null)
            {
                codecSettings = CreateCodecSettings();
            }

            playbackCursor = new ArchivePlaybackCursor<ArchiveFragment>(archiveParameters, fragmentProvider.GetFragments);
        }

        /// <summary>
        ///     Уничтожить объект соединения с устройством
        /// </summary>
        protected override void _DisconnectAndFreeRoutine()
        {
            downloader.Stop();
        }

        /// <summary>
        ///     Получить кадры с устройства
        /// </summary>
        protected override void _ReceiveFrames(CancellationToken cancellationToken)
        {
            // A new decoder is created on each receive session, and the handler is attached to
            // that instance.
            decoder = new VideoDecoder(FramePool);
            decoder.FrameReceived += OnFrameDecoded;
            while (!cancellationToken.IsCancellationRequested && !StopRequested)
            {
                DownloadedFile downloadedFile;
                // The loop ends by exception in every case. It throws when there are no more
                // files, and it also throws after cancellation or a stop request.
                if (downloader.TryGetFile( out downloadedFile) == Basic.Device.Storage.SD.DownloadStatus.NoMoreFiles)
                {
                    throw new EndOfArchiveException("No fragments for playback");
                }

                using (downloadedFile)
                {
                    // Set before decoding, because OnFrameDecoded adds frame offsets to this start
                    // time.
                    fragmentStartTime = downloadedFile.RemoteFile.StartTime;
                    // When the override returns false, currentTime is reset to the file start, so
                    // no frames from the file are dropped by the filter in OnFrameDecoded.
                    if (ShouldUpdateCurrentTime())
                    {
                        ProcessFragment(downloadedFile);
                    }
                    else
                    {
                        currentTime = downloadedFile.RemoteFile.StartTime;
                        ProcessFragment(downloadedFile);
                    }
                }
            }

            throw new EndOfArchiveException("No fragments for playback");
        }

        /// <summary>
        ///     Принять кадры с устройства
        /// </summary>
        protected void ProcessFragment(DownloadedFile file)
        {
            using (var frameReader = OpenFragmentReader(file.Stream))
            {
                if (needsSeek)
                {
                    // The offset is measured from the start of the file. For example, a file
                    // starting at 10:00 with currentTime at 10:02:30 gives 2 minutes 30 seconds. A
                    // zero offset skips the call.
                    var timeSpan = currentTime - file.RemoteFile.StartTime;
                    if (timeSpan != TimeSpan.Zero)
                    {
                        frameReader.SetTimeout(timeSpan);
                    }

                    needsSeek = false;
                }

                TimedPacket timedPacket;
                while (frameReader.TryReadFrame( out timedPacket) != ReadFrameStatus.EndOfFile)
                {
                    PushFrame(timedPacket.Packet, timedPacket.Timestamp, true);
                }
            }
        }

        /// <summary>
        ///     Отправить сырые данные кадра на парсинг
        /// </summary>
        protected void PushRawFrame(byte[] data, TimeSpan timestamp, bool isKeyFrame)
        {
            // This timestamp is read by OnFrameDecoded. That relies on the decoder raising
            // FrameReceived while DecodeChunk is still running, before the next chunk overwrites
            // it.
            frameOffset = timestamp;
            decoder.DecodeChunk(new ByteBuffer(data), true, codecSettings);
        }

        /// <summary>
        ///     Отправить видеокадр на парсинг
        /// </summary>
        protected void PushFrame(ByteBuffer buffer, TimeSpan timestamp, bool isKeyFrame)
        {
            frameOffset = timestamp;
            decoder.DecodeChunk(buffer, true, codecSettings);
        }

        /// <summary>
        ///     Обработка кадра
        /// </summary>
        private void OnFrameDecoded(RawFrame frame)
        {
            // The absolute time is the fragment start plus the packet offset. For example,
            // 10:00:00 plus 00:00:05 gives 10:00:05.
            frame.TimeStamp = fragmentStartTime + frameOffset;
            // Frames decoded before the seek target are discarded and are not paced.
            if (frame.TimeStamp >= currentTime)
            {
                frameRateLimiter.ProcessFrame(frame);
            }
        }

        #endregion
    }
}
