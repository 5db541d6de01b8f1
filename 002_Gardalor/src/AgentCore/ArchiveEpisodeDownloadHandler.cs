/*
 * Handles archive episode download commands that arrive over a WebSocket. Start opens an episode
 * stream and pumps its frames to the client as binary messages on a long-running task. Stop
 * cancels that loop by download ID. Each download's cancellation source is kept in a concurrent
 * dictionary shared by both paths. After either command the client gets an empty OK reply, and any
 * exception is sent back as an error message instead.
 */
using Gardalor;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets.DTO;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using MessageCode = ArchiveEpisodesAgent.WebSockets.MessageCode;

namespace AgentCore
{
	public class ArchiveEpisodeDownloadHandler:CommandHandler<ArchiveEpisodeDownloadCommand>
	{
		public ArchiveEpisodeDownloadHandler(IWebSocketTransport transport,IMessageFactory messageFactory,IArchiveSession archiveSession,ILogger<ArchiveEpisodeDownloadHandler> logger):base(transport,messageFactory) {this.archiveSession=archiveSession;this.logger=logger;}
		readonly IArchiveSession archiveSession;
		
		readonly ILogger<ArchiveEpisodeDownloadHandler> logger;
		/// <summary>
		/// Maps each download ID to the token source used both to open the stream and to run the
		/// frame loop. Start overwrites any entry with the same ID, and Stop removes and disposes
		/// it.
		/// </summary>
		readonly ConcurrentDictionary<Guid,CancellationTokenSource> downloads=new();
		protected override async Task SendAsync(ArchiveEpisodeDownloadCommand command)
		{
			try
			{
				switch(command.MessageCode)
				{
					case ArchiveEpisodeDownloadMessageCode.Stop:
						StopDownload(command);break;
					case ArchiveEpisodeDownloadMessageCode.Start:
						await StartDownloadAsync(command);
						break;
					default:
						await HandleUnknownMessageAsync(command);
						// Returns here so that no OK reply follows the error that was already
						// sent.
						return;
				}
				var response=new CommandEnvelope(command.RequestId,command.CommandType,MessageCode.OkWithEmptyBody);
				await GetConnection().SendMessageAsync(response);
			}
			catch(Exception ex)
			{
				var error=GetContext().ComposeCommand($"Unknown error while processing command ({command}): \n {ex}",command);
				await GetConnection().SendMessageAsync(error);
			}
		}
		void StopDownload(ArchiveEpisodeDownloadCommand command)
		{
			
			var downloadId=command.DownloadId;
			try
			{
				// An unknown or already stopped ID is ignored, and the client still receives the
				// OK reply.
				if(!downloads.TryRemove(downloadId,out var cts))return;
				if(!cts.IsCancellationRequested)cts.Cancel();
				cts.Dispose();
				
			}
			catch(Exception ex)
			{
				logger.LogError(ex,$"Error while trying to stop archive episode download. "+$"Download ID = {downloadId}, episode ID = {command.EpisodeId}");
			}
		}
		async Task StartDownloadAsync(ArchiveEpisodeDownloadCommand command)
		{
			try
			{
				
				var downloadCts=new CancellationTokenSource();
				downloads[command.DownloadId]=downloadCts;
				var downloader=await archiveSession.DownloadEpisodeAsync(command.EpisodeId,command.ReceiverParams,command.BufferedReadPortion,downloadCts.Token);
				// The frame loop runs detached, so Start is acknowledged once the stream is open
				// rather than when the download ends.
				var downloadTask=new Task(async()=>
				{
					await DownloadFramesAsync(command,downloader,downloadCts.Token);
				},TaskCreationOptions.LongRunning);
				downloadTask.Start();
			}
			catch(Exception ex)
			{
				// Failures are logged and rethrown, so the client receives an error reply for a
				// Start that did not begin.
				logger.LogError(ex,$"Error while trying to start download ({command})");
				throw;
			}
		}
		async Task DownloadFramesAsync(ArchiveEpisodeDownloadCommand command,IArchiveEpisodeStream downloader,CancellationToken cancellationToken)
		{
			var downloadId=command.DownloadId;
			// Cancellation is only checked between frames, so a frame already being read or sent
			// finishes first.
			while(!cancellationToken.IsCancellationRequested)
			{
				try
				{
					
					var status=await downloader.MoveNextAsync();
					// Each InProcess step yields one frame, which is serialized together with its
					// download ID.
					if(status==ArchiveEpisodeDownloadStatus.InProcess)
					{
						var frame=downloader.Current;
						var data=FrameSerializer.Serialize(frame,downloadId);
						await GetConnection().SendBinaryAsync(data);
					}
					else
					{
						// Any other status ends the download. The final status goes out under a
						// new message ID rather than the request ID.
						var finalStatus=downloader.Status;
						var responseParams=new ArchiveEpisodeDownloadResponseParams
						{
							DownloadId=downloadId,ArchiveEpisodeDownloadStatus=finalStatus
						};
						var message=GetContext().CreateMessage2(Guid.NewGuid(),command.CommandType,responseParams);
						await GetConnection().SendMessageAsync(message);
						logger.LogInformation($"Successfully sent download status "+$"(episodeId {command.EpisodeId}, downloadId {downloadId}, status {finalStatus})");
						break;
					}
				}
				catch(WebSocketException ex)
				{
					// A WebSocket failure stops the loop. Any other exception is logged, and the
					// loop moves on to the next frame.
					logger.LogError(ex,$"Error while processing archive episode download ({command})");
					break;
				}
				catch(Exception ex)
				{
					logger.LogError(ex,$"Error while processing next downloaded frame of archive episode ({command})");
				}
			}
		}
		async Task HandleUnknownMessageAsync(ArchiveEpisodeDownloadCommand command)
		{
			var error=GetContext().ComposeCommand($"Unknown message code: {command.MessageCode}",command);
			await GetConnection().SendMessageAsync(error);
		}
	}
}
