/*
 * Keeps a lock-guarded list of live RtspSource objects so that requests for the same channel and
 * session can share one source. CreateEpisode finds a matching source or creates, restarts and
 * registers a new one, then waits for its first frame. SaveEpisodes later finds that source by the
 * session it returned and opens a stream on it. Sources remove and dispose themselves through
 * their Closed event. FindEpisode builds a source that is never registered. After Dispose, every
 * lookup that checks the flag throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Logging;
using ServerCore;

namespace RequestProcessors
{
	class SourceStorage : IArchiveEpisodeStore, IDisposable
	{
		private readonly int _timeoutConnection;
		private readonly IStreamRegistry _rtspServerConfigsProvider;
		private readonly ArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
		private readonly FrameDecodingService _frameDecodingService;
		private bool _disposed;

		/// <summary>
		/// This list is changed both by request threads and by each source's Closed event, so every
		/// access takes _lockObject.
		/// </summary>
		private readonly List<RtspSource> _logicalChannels = new List<RtspSource>();
		private readonly object _lockObject = new object();

		public SourceStorage(int timeoutConnection, IStreamRegistry rtspServerConfigsProvider, ArchiveFramesReceiverFabric archiveFramesReceiverFabric, FrameDecodingService frameDecodingService)
		{
			if (rtspServerConfigsProvider == null)
			{
				throw new ArgumentNullException(nameof(rtspServerConfigsProvider));
			}
			if (archiveFramesReceiverFabric == null)
			{
				throw new ArgumentNullException(nameof(archiveFramesReceiverFabric));
			}
			if (frameDecodingService == null)
			{
				throw new ArgumentNullException(nameof(frameDecodingService));
			}
			_timeoutConnection = timeoutConnection;
			_rtspServerConfigsProvider = rtspServerConfigsProvider;
			_archiveFramesReceiverFabric = archiveFramesReceiverFabric;
			_frameDecodingService = frameDecodingService;
		}

		/// <summary>
		/// Repeated calls do nothing after the first. The list is cleared under the lock, and any
		/// exception is logged instead of thrown.
		/// </summary>
		public void Dispose()
		{
			try
			{
				lock (_lockObject)
				{
					if (_disposed) return;
					_disposed = true;
					_logicalChannels.Clear();
				}
			}
			catch (Exception ex)
			{
				MediaLog.LogError(ex, "Rtsp(890)");
			}
		}

		public IArchiveQuery CreateEpisode(BufferAllocator frameForwarder, RequestParameters channelParameters, Guid sessionId, uint? onvifClientCookie, ushort? videoKbps)
		{
			RtspSource source;
			lock (_lockObject)
			{
				ThrowIfObjectIsDisposed();
				// The first registered source whose TryMatch accepts these parameters and this
				// session id is reused for the request.
				source = _logicalChannels.FirstOrDefault(source => source.TryMatch(channelParameters, sessionId));
				// For archive requests, a matched source is discarded and rebuilt instead of
				// reused when this combined check on its start time and sound state holds.
				if (source != null && channelParameters.GetIsArchive() &&
					source.Session?.StartTime() != channelParameters.GetStartTime() && source.HasSound != channelParameters.GetIsForward())
				{
					RemoveSource(source);
					source = null;
				}

				if (source == null)
				{
					// A new source is restarted and subscribed to remove itself on close, and only
					// then added to the list.
					source = new RtspSource(channelParameters, _rtspServerConfigsProvider, frameForwarder, _archiveFramesReceiverFabric, _frameDecodingService, _timeoutConnection, sessionId, onvifClientCookie, videoKbps);
					source.Restart();
					source.Closed += RemoveSource;
					_logicalChannels.Add(source);
				}
			}
			// The wait for the first frame runs outside the lock, so a slow source does not block
			// other callers. Reused sources are waited on too.
			source.WaitForFrame(_timeoutConnection);
			return source.Session;
		}

		/// <summary>
		/// The source built here is not added to the list and has no Closed handler, so Dispose and
		/// RemoveSource never reach it. It is also built without checking the disposed flag.
		/// </summary>
		public RtspSource FindEpisode(BufferAllocator frameForwarder, RequestParameters channelParameters, Guid sessionId)
		{
			var source = new RtspSource(channelParameters, _rtspServerConfigsProvider, frameForwarder, _archiveFramesReceiverFabric, _frameDecodingService, _timeoutConnection, sessionId, default(uint?), default(ushort?));
			source.Restart();
			source.WaitForFrame(_timeoutConnection);
			return source;
		}

		/// <summary>
		/// Only sessions returned by CreateEpisode that are still registered are accepted. Any
		/// other session throws ArgumentOutOfRangeException.
		/// </summary>
		public IRecordSource SaveEpisodes(IArchiveQuery mediaSourceInfo, ReadOnlyCollection<TrackChannels> tracksInfo, BufferAllocator frameForwarder)
		{
			lock (_lockObject)
			{
				ThrowIfObjectIsDisposed();
				// The match compares the session object by reference.
				var source = _logicalChannels.FirstOrDefault(source => source.Session == mediaSourceInfo);
				if (source == null)
				{
					throw new ArgumentOutOfRangeException(nameof(mediaSourceInfo));
				}

				// The source is restarted and the stream is created under the lock, so a
				// concurrent close cannot remove it between the two steps.
				source.Restart();
				return source.CreateStream(tracksInfo, frameForwarder);
			}
		}

		/// <summary>
		/// This runs both directly and as the Closed handler, so it takes the lock. The source is
		/// disposed even when it was no longer in the list.
		/// </summary>
		private void RemoveSource(RtspSource source)
		{
			lock (_lockObject)
			{
				if (_logicalChannels.Contains(source))
				{
					_logicalChannels.Remove(source);
				}
				source.Dispose();
			}
		}

		/// <summary>
		/// Callers check this flag while holding the lock, so a request that races Dispose either
		/// finishes first or sees the flag set.
		/// </summary>
		private void ThrowIfObjectIsDisposed()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException("Rtsp->Source Storage");
			}
		}
	}
}
