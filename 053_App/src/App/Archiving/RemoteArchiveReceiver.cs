/*
 * Pulls archive frames from a remote server over an ArchiveConnection and forwards them to the
 * base class's Sender in batches. ReceiveArchive runs on a worker thread: it has _frameReceiver
 * pick a server, time and archive type, builds a request, then reads objects until the connection
 * ends. A timeout or switch exception ends one connection, and the outer loop reconnects while
 * _frameReceiver reports a pending archive. Each frame must be followed by its FrameLink, and
 * optionally by its picture bytes. Frames and links collect in paired lists until a splitter
 * object flushes them as one ArchiveFrame.
 */
extern alias rp055;
extern alias gw036;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Frames.Video;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using AppServices;
using ArchiveFramesRequest = rp055::ServerCore.ArchiveFramesRequest;

namespace App.Archiving
{
	public class RemoteArchiveReceiver : ArchiveFramesReceiverBase
	{
		private readonly ServerUrls _serverUrls;
		private readonly ArchiveFrameReceiver _frameReceiver;
		/// <summary>
		/// Timestamp of the last video frame reported to _frameReceiver. It is null until the first
		/// frame of each connection and is used only in log messages.
		/// </summary>
		private DateTime? _lastVideoTime;
		private AuthInfo _authInfo;
		/// <summary>
		/// The frame and link lists are parallel: entry i of _videoFrames belongs with entry i of
		/// _videoLinks, and the same holds for the two sound lists.
		/// </summary>
		private readonly List<RawFrameWrapper> _videoFrames = new List<RawFrameWrapper>();
		private readonly List<FrameLink> _videoLinks = new List<FrameLink>();
		private readonly List<RawFrameWrapper> _soundFrames = new List<RawFrameWrapper>();
		private readonly List<FrameLink> _soundLinks = new List<FrameLink>();
		/// <summary>
		/// Tick of the last read or backpressure wait. ReadNextObject treats 15000 ms without an
		/// update as a dead connection.
		/// </summary>
		private int _lastActivityTick = Environment.TickCount;

		public RemoteArchiveReceiver(ArchiveFramesReceiverParams receiverParams, FrameSender sender, int bufferSize, AuthInfo authInfo, ServerUrls serverUrls, IServerInfoQuery serverInfoQuery)
			: base(receiverParams, sender, bufferSize)
		{
			_authInfo = authInfo;
			_serverUrls = serverUrls;
			_frameReceiver = new ArchiveFrameReceiver(serverInfoQuery);
		}

		protected override void ReceiveArchive(ThreadArgs threadArgs)
		{
			var parameters = threadArgs.Parameter as ArchiveFramesReceiverParams;
			// This return comes before the try, so Sender.Complete is not called on this path.
			if (parameters == null)
			{
				ErrorLogger.LogError("Unexpected error in RemoteArchive Receiving");
				return;
			}
			try
			{
				ArchiveServerResolver.Log.Info("Initialize: find archives");
				// Sets the initial selected server, time and archive type that CreateRequest and
				// the log line below read.
				_frameReceiver.StartArchivePlayback(parameters, _serverUrls, _authInfo);
				var isFirstRequest = true;
				while (threadArgs.IsNotCanceled && !IsStopped)
				{
					// After the first pass, a reconnect happens only if _frameReceiver has a
					// pending archive. Otherwise an empty video frame ends playback.
					if (!isFirstRequest && !_frameReceiver.HasPendingArchive())
					{
						ArchiveServerResolver.Log.Info("Finish: no archives found");
						Sender.Send(new ArchiveFrame(parameters.SessionId, FrameTypes.Video));
						return;
					}
					_frameReceiver.ClearActiveArchive();
					var request = CreateRequest(parameters, isFirstRequest);
					isFirstRequest = false;
					ArchiveServerResolver.Log.Info(
							string.Format("Try connect: url={0}, timeLocal={1:O}, type={2}", _frameReceiver.GetSelectedServerUrls(),
							              _frameReceiver.GetSelectedTime().ToLocalTime(), _frameReceiver.GetSelectedArchiveType()));
					using (var connection = new ArchiveConnection(request))
					{
						ArchiveServerResolver.Log.Info("Connected to archive");
						try
						{
							// Drops any frames and links left over from the previous connection,
							// so they never mix with the new stream.
							ResetState();
							RawVideoFrame lastVideoFrame = null;
							RawFrameWrapper lastFrame = null;
							while (threadArgs.IsNotCanceled && !IsStopped)
							{
								var obj = ReadNextObject(connection);
								// Null means the Sender was full and the read slept, so the loop
								// retries.
								if (obj == null)
								{
									continue;
								}
								if (IsStopped)
								{
									break;
								}
								// A frame's picture is not serialized with it: its bytes follow its link (055 ArchiveFramesRequestProcessor).
								var bytes = obj as byte[];
								// Picture bytes attach to the most recent frame. Bytes that arrive
								// before any frame match none of the checks below and are dropped.
								if (bytes != null && lastFrame != null)
								{
									lastFrame.UndecodedRefData = gw036::Imaging.EventStreamChunkFactory.Create(bytes);
									continue;
								}
								var raw = obj as RawFrameWrapper;
								if (raw != null)
								{
									lastFrame = raw;
									if (raw.IsVideoFrame())
									{
										HandleVideoFrame(parameters, raw, connection);
										lastVideoFrame = (RawVideoFrame) raw.Frame;
										continue;
									}
									if (raw.IsSoundFrame())
									{
										HandleSoundFrame(parameters, raw, connection);
										continue;
									}
								}
								var splitter = obj as ServerTransferDataSplitter;
								if (splitter != null)
								{
									// IsVideoData is nullable: true flushes video, false flushes
									// sound, and null ends playback with an empty video frame.
									if (splitter.IsVideoData == true)
									{
										HandleVideoSplitter(splitter, parameters, lastVideoFrame);
										lastVideoFrame = null;
									}
									else if (splitter.IsVideoData == false)
									{
										HandleSoundSplitter(splitter, parameters);
									}
									else
									{
										Sender.Send(new ArchiveFrame(parameters.SessionId, FrameTypes.Video));
										return;
									}
								}
							}
						}
						catch (ArchiveTimeoutException timeoutException)
						{
							ArchiveServerResolver.Log.Error(timeoutException, "Timeout exception: " + timeoutException.Message);
						}
						catch (ArchiveSwitchException)
						{
							ArchiveServerResolver.Log
							                    .Warn(
									string.Format("Switch to another archive, last received localTime={0}",
									              _lastVideoTime.HasValue ? _lastVideoTime.Value.ToLocalTime().ToString("O") : ""));
						}
					}
				}
				// Reached on cancel or stop, and no terminal frame is sent.
				return;
			}
			catch (ArchiveFinishedException finishedException)
			{
				ArchiveServerResolver.Log.Info("Finish: reason = " + finishedException.Message);
				return;
			}
			catch (Gardalor.ClientServer.ClientLib.ServerConnectionException connectionException)
			{
				ArchiveServerResolver.Log.Error(connectionException, "Finish: connection exception");
				Sender.Send(new ArchiveFrame(parameters.SessionId, FrameTypes.Video));
				return;
			}
			catch (Exception exc)
			{
				ErrorLogger.LogExc(exc, "Unknown exception in RemoteArchive Receiving");
				ArchiveServerResolver.Log.Error(exc, "Unknown exception in RemoteArchive Receiving");
				Sender.Send(new ArchiveFrame(parameters.SessionId, FrameTypes.Video));
				return;
			}
			finally
			{
				// Runs on every exit after the parameters check, including normal returns.
				Sender.Complete(true);
			}
		}

		private ArchiveFramesRequest CreateRequest(ArchiveFramesReceiverParams receiverParams, bool isFirstRequest)
		{
			// The link uses the currently selected time rather than the caller's start link, so
			// each reconnect resumes where _frameReceiver points.
			var item = new FrameLink(receiverParams.ChannelId, _frameReceiver.GetSelectedTime(), null);
			var soundLink = receiverParams.SoundLink == null ? null : item;
			// Only the first request uses the caller's SearchType. Later requests use Exact when
			// IsForward is true and Auto when it is false.
			var searchType = isFirstRequest ? receiverParams.SearchType : receiverParams.IsForward ? SearchTypes.Exact : SearchTypes.Auto;
			var archiveFramesReceiverParams = new ArchiveFramesReceiverParams(receiverParams.GroupId, receiverParams.ChannelId, item, soundLink,
			                                                                  receiverParams.SessionId, receiverParams.IsForward, receiverParams.Speed,
			                                                                  receiverParams.CanSkipFrames, receiverParams.ForceOnlyI,
			                                                                  receiverParams.ForceOnlyIfromDb, receiverParams.OneVideoFrameOnly,
			                                                                  searchType, receiverParams.DisableOldArchive);
			return new ArchiveFramesRequest { ServerUrls = _frameReceiver.GetSelectedServerUrls(), ReceiverParams = archiveFramesReceiverParams, ChannelId = archiveFramesReceiverParams.ChannelId,
			                                  MaxBufferedVideoFrames = BufferSize, AuthInfo = _authInfo, ArchiveType = _frameReceiver.GetSelectedArchiveType() };
		}


		private void ResetState()
		{
			_lastActivityTick = Environment.TickCount;
			ClearVideoFrames();
			ClearSoundFrames();
			_lastVideoTime = null;
		}

		private object ReadNextObject(ArchiveConnection connection)
		{
			// Backpressure: the wait also refreshes the activity tick, so time spent blocked by a
			// full Sender never counts toward the 15 s timeout.
			if (!Sender.CanAcceptFrames())
			{
				Thread.Sleep(IdleSleepInterval);
				_lastActivityTick = Environment.TickCount;
				return null;
			}
			// ContinuePlayback is called before each timeout throw, so the outer loop can find the
			// next archive.
			if (TimeHelper.IsElapsed(_lastActivityTick, 15000.0))
			{
				_frameReceiver.ContinuePlayback();
				throw new ArchiveTimeoutException("no activity detected");
			}
			var nextObject = connection.GetNextObject();
			_lastActivityTick = Environment.TickCount;
			if (nextObject == null)
			{
				_frameReceiver.ContinuePlayback();
				throw new ArchiveTimeoutException("received null object");
			}
			return nextObject;
		}

		private void HandleVideoFrame(ArchiveFramesReceiverParams receiverParams, RawFrameWrapper frame, ArchiveConnection connection)
		{
			// The link must be the very next object. Null counts as a timeout, and any other type
			// ends the whole receive.
			var linkObj = connection.GetNextObject();
			_lastActivityTick = Environment.TickCount;
			if (linkObj == null)
			{
				_frameReceiver.ContinuePlayback();
				throw new ArchiveTimeoutException("no link after video frame");
			}
			var link = linkObj as FrameLink;
			if (link != null)
			{
				_videoFrames.Add(frame);
				_videoLinks.Add(link);
				return;
			}
			// Even for a sound frame, the terminal marker sent is a video-type ArchiveFrame.
			Sender.Send(new ArchiveFrame(receiverParams.SessionId, FrameTypes.Video));
			throw new ArchiveFinishedException("no link after video frame");
		}

		private void HandleSoundFrame(ArchiveFramesReceiverParams receiverParams, RawFrameWrapper frame, ArchiveConnection connection)
		{
			var linkObj = connection.GetNextObject();
			_lastActivityTick = Environment.TickCount;
			if (linkObj == null)
			{
				_frameReceiver.ContinuePlayback();
				throw new ArchiveTimeoutException("no link after sound frame");
			}
			var link = linkObj as FrameLink;
			if (link != null)
			{
				_soundFrames.Add(frame);
				_soundLinks.Add(link);
				return;
			}
			Sender.Send(new ArchiveFrame(receiverParams.SessionId, FrameTypes.Video));
			throw new ArchiveFinishedException("no link after sound frame");
		}

		private void HandleVideoSplitter(ServerTransferDataSplitter splitter, ArchiveFramesReceiverParams receiverParams, RawVideoFrame videoFrame)
		{
			// End of data flushes fragments in _frameReceiver before the pending-archive check
			// below.
			if (splitter.IsEndOfData == true)
			{
				_frameReceiver.FlushFragments();
			}
			else if (videoFrame != null)
			{
				// Only logs the first video frame of each connection, because ResetState sets
				// _lastVideoTime back to null.
				if (_lastVideoTime == null)
				{
					ArchiveServerResolver.Log
					                    .Info(
							                    string.Format("Received first videoframe, timeLocal={0:O}",
							                                  videoFrame.TimeStamp.ToLocalTime()));
				}
				_lastVideoTime = videoFrame.TimeStamp;
				_frameReceiver.OnFrameReceived(videoFrame);
			}
			// Checked after the frame is reported. Throwing here skips sending the buffered
			// frames, and the next connection's ResetState releases them.
			if (_frameReceiver.HasPendingArchive())
			{
				throw new ArchiveSwitchException();
			}
			if (splitter.IsEndOfData == true)
			{
				// The final marker frame is built with its last argument set to true, unlike the
				// empty terminal frames sent elsewhere.
				Sender.Send(new ArchiveFrame(receiverParams.SessionId, FrameTypes.Video, null, null, true));
				throw new ArchiveFinishedException("End Of Archive");
			}
			var sendVideoFrame = false;
			if (_videoFrames.Any())
			{
				// A batch carries every buffered frame but only the last link.
				using (var arg = new ArchiveFrame(receiverParams.SessionId, FrameTypes.Video,
				                                  new FrameRef(_videoFrames.ToArray(), receiverParams.ChannelId),
				                                  _videoLinks.Last()))
				{
					Sender.Send(arg);
					// The sent frames (and their pictures) are the player's now: not released with the buffer.
					_videoFrames.Clear();
					sendVideoFrame = true;
				}
			}
			ClearVideoFrames();
			// With OneVideoFrameOnly, the receive ends after the first batch that is sent.
			if (sendVideoFrame && receiverParams.OneVideoFrameOnly)
			{
				throw new ArchiveFinishedException("downloaded one video frame only");
			}
		}

		private void HandleSoundSplitter(ServerTransferDataSplitter splitter, ArchiveFramesReceiverParams receiverParams)
		{
			// Like video, a sound splitter with no buffered frames sends nothing, since Last() on an
			// empty list would throw InvalidOperationException.
			if (splitter.IsEndOfData != true && _soundFrames.Any())
			{
				using (var arg = new ArchiveFrame(receiverParams.SessionId, FrameTypes.Sound,
				                                  new FrameRef(_soundFrames.ToArray(), receiverParams.ChannelId),
				                                  _soundLinks.Last()))
				{
					Sender.Send(arg);
				}
				// Emptied before ClearSoundFrames for the same reason as video: frames handed to
				// the Sender must not be released.
				_soundFrames.Clear();
				ClearSoundFrames();
			}
		}

		private void ClearVideoFrames()
		{
			// Releases the consumers of every frame still buffered, then drops the frames and
			// their links together so the lists stay paired.
			_videoFrames.DelConsumersForIEnumerable();
			_videoFrames.Clear();
			_videoLinks.Clear();
		}

		private void ClearSoundFrames()
		{
			_soundFrames.DelConsumersForIEnumerable();
			_soundFrames.Clear();
			_soundLinks.Clear();
		}

		/// <summary>
		/// Ends the whole receive. It is caught outside the reconnect loop.
		/// </summary>
		private class ArchiveFinishedException : Exception
		{
			public ArchiveFinishedException(string message)
				: base(message)
			{
			}
		}

		/// <summary>
		/// Ends only the current connection. It is caught inside the reconnect loop.
		/// </summary>
		private class ArchiveTimeoutException : Exception
		{
			public ArchiveTimeoutException(string message)
				: base(message)
			{
			}
		}

		/// <summary>
		/// Ends the current connection so the loop can connect to the newly pending archive.
		/// </summary>
		private class ArchiveSwitchException : Exception
		{
		}
	}
}
