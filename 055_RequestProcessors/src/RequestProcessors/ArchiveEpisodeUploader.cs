/*
 * Streams an archive episode's frames to the peer over a WebSocket in batches of up to ten and
 * reports how the upload ended. UploadAsync sends StartUpload, starts a background loop and then
 * awaits a completion source. The loop sends a batch and waits for the peer's StartUpload reply
 * before reading the next one, while a 35-second timer resends the same batch. A frames response,
 * a matching error or a disconnect sets the status and cancels the loop.
 */
using Gardalor.ArchiveEpisodes;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using ServerCore;
using Newtonsoft.Json;
using ServerLib.Owin.WebSockets.DTO;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace RequestProcessors {

	public class ArchiveEpisodeUploader : IDisposable
	{
		private readonly WebSocketConnection _connection;
		private readonly IRawFrameReader _frameReader;
		private readonly System.Timers.Timer _resendTimer;

		private readonly Guid _uploadId;
		private readonly long _episodeId;
		/// <summary>
		/// Set when the reader runs out, which ends the loop after the current batch and makes
		/// SendFramesAsync append EndOfArchive.
		/// </summary>
		private bool _endOfArchive;

		private readonly Logging.Logger _logger = LoggerFactory.GetLogger("ArchiveEpisodes");

		/// <summary>
		/// TrySetResult keeps only the first outcome, so a disconnect after a server response
		/// changes nothing.
		/// </summary>
		private readonly TaskCompletionSource<ArchiveEpisodeUploadStatus> _uploadStatus = new TaskCompletionSource<ArchiveEpisodeUploadStatus>();
		/// <summary>
		/// Set by the peer's StartUpload message, which acts as the acknowledgement that lets the
		/// loop read the next batch.
		/// </summary>
		private readonly ManualResetEvent _uploadStarted = new ManualResetEvent(false);
		private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

		/// <summary>
		/// The batch is shared by the loop and the resend timer, and it is only cleared while the
		/// timer is stopped.
		/// </summary>
		private readonly List<RawFrameWrapper> _frames = new List<RawFrameWrapper>(10);

		public ArchiveEpisodeUploader(WebSocketConnection connection, long episodeId, IRawFrameReader frameReader)
		{
			_connection = connection;
			_connection.Disconnected += OnDisconnected;
			_episodeId = episodeId;
			_frameReader = frameReader;
			// The timer fires every 35000 ms until it is stopped, so an unacknowledged batch is
			// resent every 35 seconds.
			_resendTimer = new System.Timers.Timer(35000.0);
			_resendTimer.Elapsed += new ElapsedEventHandler(OnResendTimerElapsed);
			// A fresh id per uploader lets responses and errors meant for other uploads on the
			// same connection be ignored.
			_uploadId = Guid.NewGuid();
		}

		public async Task<ArchiveEpisodeUploadStatus> UploadAsync(CancellationToken cancellationToken)
		{
			CancellationTokenRegistration registration = cancellationToken.Register(CancelUpload);
			// The handler is subscribed before StartUpload is sent, so the peer's first reply
			// cannot be missed.
			_connection.MessageReceived += OnMessageReceived;
			await SendMessageAsync(ArchiveEpisodeUploadMessageCode.StartUpload);
			TaskLauncher.LaunchTask(StartMaintainingAsync, "Exception during task execution");
			await _uploadStatus.Task;
			registration.Dispose();
			_connection.MessageReceived -= OnMessageReceived;
			// The task has already completed, so Result returns without blocking.
			return _uploadStatus.Task.Result;
		}

		public void Dispose()
		{
			_connection.MessageReceived -= OnMessageReceived;
			_connection.Disconnected -= OnDisconnected;
			_resendTimer?.Dispose();
			_uploadStarted?.Dispose();
			_cancellation?.Dispose();
		}

		private async Task MaintainEpisodeAsync(CancellationToken cancellationToken)
		{
			try
			{
				_endOfArchive = false;
				while (!cancellationToken.IsCancellationRequested && !_endOfArchive)
				{
					_frames.Clear();
					// The batch takes at most ten frames. For example, 20 frames give batches of
					// 10 and 10, then an empty batch that still carries EndOfArchive.
					while (_frames.Count < 10 && !cancellationToken.IsCancellationRequested)
					{
						if (!await _frameReader.MoveNextAsync())
						{
							_endOfArchive = true;
							break;
						}
						RawFrameWrapper frame = _frameReader.CurrentFrame();
						_frames.Add(frame);
					}
					if (cancellationToken.IsCancellationRequested)
					{
						_resendTimer.Stop();
						return;
					}
					// The reset happens before sending, so a stale acknowledgement cannot release
					// the wait, and one that arrives during the send is kept.
					_uploadStarted.Reset();
					await SendFramesAsync();
					_resendTimer.Start();
					await _uploadStarted.WaitOneAsync(cancellationToken);
					_resendTimer.Stop();
				}
			}
			catch (TaskCanceledException ex)
			{
				_logger.Error(ex, "Saving episode canceled");
			}
			catch (Exception ex)
			{
				_logger.Error(ex, "Error while maintaining an episode.");
				// Any other failure ends the upload with Error, while cancellation is only logged.
				_uploadStatus.TrySetResult(ArchiveEpisodeUploadStatus.Error);
			}
		}

		private async Task SendMessageAsync(ArchiveEpisodeUploadMessageCode messageCode)
		{
			ArchiveEpisodeUploadCommand command = new ArchiveEpisodeUploadCommand(_episodeId, _uploadId, messageCode);
			await _connection.SendCommandAsync(command);
		}

		private async Task SendFramesAsync()
		{
			try
			{
				// Sending stops at the first failing frame. The error is logged rather than
				// thrown, so the timer can resend the batch later.
				foreach (RawFrameWrapper frame in _frames)
				{
					byte[] data = FrameWrapperSerializer.Serialize(frame, _uploadId);
					await _connection.SendAsync(data);
				}
			}
			catch (Exception ex)
			{
				_logger.Error(ex, "Error when sending a package of the Episode frame.Possible cause: breaking the web socket connection.");
			}
			try
			{
				// The end marker follows every send of the final batch, including resends from the
				// timer.
				if (_endOfArchive)
				{
					await SendMessageAsync(ArchiveEpisodeUploadMessageCode.EndOfArchive);
				}
			}
			catch (Exception ex)
			{
				_logger.Error(ex, "Error when sending the end of the archive.Possible cause: breaking the web socket connection.");
			}
		}

		private void OnMessageReceived(CommandResponse response)
		{
			if (response.GetCommandType() != CommandType.PushDTO)
			{
				return;
			}
			switch (response.GetMessageCode())
			{
				default:
					return;
				case MessageCode.GetArchiveEpisodeFramesResponse:
					OnFramesResponse(response);
					return;
				case MessageCode.Error:
					OnError(response);
					return;
				case MessageCode.StartUpload:
					OnStartUpload();
					return;
			}
		}

		private void OnStartUpload()
		{
			_uploadStarted.Set();
		}

		private void OnFramesResponse(CommandResponse response)
		{
			ArchiveEpisodeUploadResponse archiveEpisodeUploadResponse = JsonConvert.DeserializeObject<ArchiveEpisodeUploadResponse>(Encoding.UTF8.GetString(response.GetData()));
			if (archiveEpisodeUploadResponse.UploadId != _uploadId)
			{
				return;
			}
			CancelUpload();
			_uploadStatus.TrySetResult(archiveEpisodeUploadResponse.UploadStatus);
		}

		private void OnError(CommandResponse response)
		{
			string message = JsonConvert.DeserializeObject<ErrorResponse>(Encoding.UTF8.GetString(response.GetData())).ErrorParams.Message;
			// The error carries no separate id, so it is matched by finding this upload's id text
			// inside the message.
			if (!message.Contains(_uploadId.ToString()))
			{
				return;
			}
			_logger.Error($"Error while uploading archive episode {_episodeId}. Message: {message}");
			CancelUpload();
			_uploadStatus.TrySetResult(ArchiveEpisodeUploadStatus.Error);
		}

		private void OnDisconnected()
		{
			CancelUpload();
			_uploadStatus.TrySetResult(ArchiveEpisodeUploadStatus.Disconnected);
		}

		private async void OnResendTimerElapsed(object sender, ElapsedEventArgs e)
		{
			await SendFramesAsync();
		}

		private void CancelUpload()
		{
			if (!_cancellation.IsCancellationRequested)
			{
				_cancellation.Cancel();
			}
		}

		private async Task StartMaintainingAsync()
		{
			await MaintainEpisodeAsync(_cancellation.Token);
		}
	}

}
