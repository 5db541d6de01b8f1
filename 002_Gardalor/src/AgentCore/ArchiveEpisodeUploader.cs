using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.Dtos;
using AutoMapper;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;

namespace AgentCore {
    /// <summary>
    /// Streams one archive episode to the server and reports a single status per call to
    /// UploadEpisodesAsync.
    /// </summary>
    internal class ArchiveEpisodeUploader
    {
        private readonly HubConnection _hubConnection;
        private readonly long _archiveEpisodeId;
        private readonly IFrameEnumerator _packageProvider;
        private readonly ILogger<ArchiveEpisodeUploader> _logger;
        private readonly IMapper _mapper;
        private readonly CancellationTokenSource _internalCancellation = new CancellationTokenSource();
        private readonly TaskCompletionSource<ArchiveEpisodeUploadStatus> _taskCompletionSource = new TaskCompletionSource<ArchiveEpisodeUploadStatus>();
        private IDisposable _onHandler;
        private Action _uploadStatusHandler;

        public ArchiveEpisodeUploader(HubConnection hubConnection, long archiveEpisodeId, IFrameEnumerator packageProvider, ILogger<ArchiveEpisodeUploader> logger, IMapper mapper)
        {
            _logger = logger;
            _mapper = mapper;
            _hubConnection = hubConnection;
            _archiveEpisodeId = archiveEpisodeId;
            _packageProvider = packageProvider;
        }

        /// <summary>
        /// Добавляет обработчик статуса выгрузки фреймов.
        /// </summary>
        /// <param name="handler">Добавляемый обработчик.</param>
        public void AddUploadStatusHandler(Action handler)
        {
            // Lock-free update: if another thread replaced the delegate between the read and the
            // swap, the loop retries with the new value. This keeps concurrent additions from
            // being lost.
            Action current;
            Action updated;
            do
            {
                current = _uploadStatusHandler;
                updated = (Action)Delegate.Combine(current, handler);
            } while (Interlocked.CompareExchange(ref _uploadStatusHandler, updated, current) != current);
        }

        /// <summary>
        /// Удаляет обработчик статуса выгрузки фреймов.
        /// </summary>
        /// <param name="handler">Удаляемый обработчик.</param>
        public void RemoveUploadStatusHandler(Action handler)
        {
            // Same retry scheme as adding. Removing a handler that was never added leaves the
            // delegate unchanged.
            Action current;
            Action updated;
            do
            {
                current = _uploadStatusHandler;
                updated = (Action)Delegate.Remove(current, handler);
            } while (Interlocked.CompareExchange(ref _uploadStatusHandler, updated, current) != current);
        }

        /// <summary>
        /// Выполняет выгрузку фрагмента архива на сервер.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции выгрузки.</param>
        /// <returns>Задача, результатом которой будет статус выгрузки фрагмента архива. </returns>
        public async Task<ArchiveEpisodeUploadStatus> UploadEpisodesAsync(CancellationToken cancellationToken)
        {
            // If the caller cancels, the awaited task completes with UploadPaused instead of
            // waiting for the server's reply.
            var actionRegistration = cancellationToken.Register(UploadPausedHandler);

            _onHandler =
                _hubConnection.On("SendFramesPackageUploadStatus", UploadStatusChangedHandler);

            _hubConnection.Closed += HandleConnectionClosed;
            var uploadResult = await UploadArchiveEpisode();

            // Cancelling the internal token ends the frame stream before its next package. It also
            // stops SendFragment from setting a result after this method has already returned.
            if (!_internalCancellation.IsCancellationRequested)
            {
                _internalCancellation.Cancel();
            }
            // The hub subscription, the cancellation registration and the Closed handler are
            // removed only after the result is known. Until then, any of them may still complete
            // the upload.
            _onHandler.Dispose();
            actionRegistration.Unregister();
            _hubConnection.Closed -= HandleConnectionClosed;
            
            return uploadResult;
        }

        /// <summary>
        /// Обработчик закрытия соединения с сервером.
        /// </summary>
        /// <param name="ex">Исключение, которое привело к закрытию соединения.</param>
        /// <returns>Задача, завершающаяся при завершении обработки закрытия соединения с сервером.</returns>
        private Task HandleConnectionClosed(Exception ex)
        {
            // Any closing of the connection is reported as UnknownError, whether or not an
            // exception is given.
            _taskCompletionSource.SetResult(ArchiveEpisodeUploadStatus.UnknownError);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Формирует поток чтения пакетов фреймов.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции получения пакетов фреймов.</param>
        /// <returns>Поток чтения пакетов фреймов.</returns>
        private async IAsyncEnumerable<RawFrameWrapperDto> GetRemainingFramesStream(
            [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            using var scope = _logger.BeginScope("GetRemainingFramesStream");
            // The token is checked before each MoveNextAsync, so cancellation stops the stream
            // between packages and never in the middle of one.
            while (!cancellationToken.IsCancellationRequested &&
                   await _packageProvider.MoveNextAsync())
            {
                var rawWrapper = _packageProvider.Current;
                var dto = _mapper.Map<RawFrameWrapperDto>(rawWrapper);
                yield return dto;
                Console.WriteLine($"Sent frame: {rawWrapper.TimeStamp}");
            }
        }

        /// <summary>
        /// Запускает выгрузку фрагмента архива на сервер.
        /// </summary>
        /// <returns>Задача, результатом которой будет статус выгрузки фрагмента архива. </returns>
        private Task<ArchiveEpisodeUploadStatus> UploadArchiveEpisode()
        {
            // The send runs without being awaited here. The caller gets its result only through
            // the completion source, which is set by whichever comes first: the server reply, a
            // connection close, or a pause.
            Task.Run(RegisterConnection);
            return _taskCompletionSource.Task;
        }

        /// <summary>
        /// Выполняет отправку фрагмента архива в рамках текущего соединения.
        /// </summary>
        /// <returns>Задача, завершающаяся после отправки фрагмента архива.</returns>
        private async Task RegisterConnection()
        {
            await SendFragment(_hubConnection.ConnectionId);
        }

        /// <summary>
        /// Передаёт поток пакетов фреймов на сервер и фиксирует статус выгрузки.
        /// </summary>
        /// <param name="connectionId">Идентификатор соединения с сервером.</param>
        /// <returns>Задача, завершающаяся после отправки фрагмента архива.</returns>
        private async Task SendFragment(string connectionId)
        {
            // The stream is tied to the internal token, not the caller's. It therefore also stops
            // when UploadEpisodesAsync finishes for any reason.
            var framesStream = GetRemainingFramesStream(_internalCancellation.Token);
            // Stays UnknownError if the invocation throws, so a failed send still completes the
            // caller's task.
            var uploadStatus = ArchiveEpisodeUploadStatus.UnknownError;
            try
            {
                uploadStatus = await _hubConnection.InvokeAsync<ArchiveEpisodeUploadStatus>(
                    "UploadArchiveEpisode", _archiveEpisodeId, framesStream);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Error sending a fragment {_archiveEpisodeId} To save in a long-term archive");
            }

            // After the internal token is cancelled, no result is set here, because the upload has
            // already been reported as finished.
            if (!_internalCancellation.IsCancellationRequested)
            {
                _taskCompletionSource.SetResult(uploadStatus);
            }
        }

        /// <summary>
        /// Обработчик приостановки выгрузки фреймов.
        /// </summary>
        private void UploadPausedHandler()
        {
            _taskCompletionSource.SetResult(ArchiveEpisodeUploadStatus.UploadPaused);
        }

        /// <summary>
        /// Обработчик статуса выгрузки фреймов.
        /// </summary>
        private void UploadStatusChangedHandler()
        {
            // The null check covers the case where no handlers are subscribed. The server
            // notification carries no data, so handlers receive none.
            _uploadStatusHandler?.Invoke();
        }
        
    }
}
