/*
 * Shares one RtspMediaSource among several requests by handing out RtpPacketsReader streams over
 * it. A caller uses TryMatch to test whether a new request fits this source, then CreateStream to
 * attach a reader. Readers are kept in a list guarded by _syncRoot. When the last reader disposes,
 * the media source is stopped, and Restart starts it again. The media source's Stopped event is
 * passed on as Closed, and Dispose tears down the source and all remaining readers exactly once.
 */
namespace RequestProcessors
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Linq;
   using Gardalor.ClientServer.Rtsp.Exceptions;

   #pragma warning disable 1591
   internal class RtspSource : IDisposable
   {
      /// <summary>
      /// Raised with this instance from OnMediaSourceStopped. Dispose sets it to null, so handlers
      /// are dropped once the source is torn down.
      /// </summary>
      public event Action<RtspSource>  Closed;
      private readonly IStreamRegistry        _rtspServerConfigsProvider;
      private bool    _isDisposed;

      private readonly RtspMediaSource   _mediaSource;
      /// <summary>
      /// Filled by CreateStream and emptied by OnListenerDisposed; when the count drops to zero,
      /// the media source is stopped.
      /// </summary>
      private readonly List<IRecordSource> _listeners = new List<IRecordSource>();
      private readonly object                 _syncRoot                   = new object();

      private readonly Guid  _id;
      private readonly bool  _hasSound;

      public IArchiveQuery Session
      {
         get { return _mediaSource.GetSourceInfo(); }
      }

      public RtspSource(RequestParameters rtspQueryParams,
         IStreamRegistry rtspServerConfigsProvider,
         Logging.BufferAllocator bytesMemoryManager,
         ServerCore.ArchiveFramesReceiverFabric archiveFramesReceiverFabric,
         ServerCore.FrameDecodingService frameDecodingService,
         int detectorsPack,
         System.Guid id,
         uint? compression, ushort? recommendedMaxQuality)
      {
         if( rtspQueryParams == null )
         {
            throw new ArgumentNullException("rtspQueryParams");
         }
         if( rtspServerConfigsProvider == null )
         {
            throw new ArgumentNullException("rtspServerConfigsProvider");
         }
         if( bytesMemoryManager == null )
         {
            throw new ArgumentNullException("bytesMemoryManager");
         }
         if( archiveFramesReceiverFabric == null )
         {
            throw new ArgumentNullException("archiveFramesReceiverFabric");
         }
         if( frameDecodingService == null )
         {
            throw new ArgumentNullException("frameDecodingService");
         }
         _rtspServerConfigsProvider = rtspServerConfigsProvider;
         _id = id;
         _hasSound = rtspQueryParams.GetIsForward();

         _mediaSource = new RtspMediaSource(rtspQueryParams,
            rtspServerConfigsProvider,
            bytesMemoryManager,
            archiveFramesReceiverFabric,
            frameDecodingService,
            detectorsPack,
            compression,
            recommendedMaxQuality);

         // Undone in Dispose before the media source is disposed, so a stop raised during teardown
         // no longer reaches Closed.
         _mediaSource.Stopped += OnMediaSourceStopped;
      }

      public bool HasSound
      {
         get { return _hasSound; }
      }

      public void Dispose()
      {
         try
         {
            lock( _syncRoot )
            {
               if( _isDisposed )
               {
                  return;
               }
               // Set before the teardown steps, so a repeated Dispose returns at once and a later
               // CreateStream throws.
               _isDisposed = true;
               _mediaSource.Stopped -= OnMediaSourceStopped;
               _mediaSource.Dispose();
               Closed = null;
               // Iterates a copy, because a reader's Dispose may call back into
               // OnListenerDisposed, which removes it from _listeners. The lock is reentrant on
               // the same thread, so that callback does not block.
               foreach( IRecordSource ArchiveMpListener in _listeners.ToList() )
               {
                  ArchiveMpListener.Dispose();
               }
               _listeners.Clear();
            }
         }
         catch( Exception ex )
         {
            // Teardown errors are logged here and not rethrown.
            MediaLog.LogError(ex,"RtspSource->Dispose");
         }
      }

      /// <summary>
      /// Returns true only when the channel resolves and the session has the same channel id and
      /// stream type. The archive or live rules then decide. Any exception yields false. TryMatch
      /// is not read-only: IsArchiveMatch can bump the session's channel number and set its enabled
      /// flag.
      /// </summary>
      public bool TryMatch(RequestParameters rtspQueryParams, System.Guid id)
      {
         try
         {
            Logging.ChannelInfo2 _channel =
               ChannelResolver.ResolveChannel(rtspQueryParams, _rtspServerConfigsProvider);
            if( _channel == null )
            {
               return false;
            }

            SessionDescription _source = _mediaSource.GetSourceInfo();
            if( !IsSameChannel(_source, rtspQueryParams, _channel) )
            {
               return false;
            }

            lock( _syncRoot )
            {
               // If either side is archive, the request must also carry the id given at
               // construction.
               if( _source.GetIsArchive() || rtspQueryParams.GetIsArchive() )
               {
                  return _id == id && IsArchiveMatch(_source, rtspQueryParams, _channel);
               }

               return IsLiveMatch(_source, rtspQueryParams, _channel);
            }
         }
         catch( Exception ex )
         {
            MediaLog.LogError(ex,"RtspSource9");
            return false;
         }
      }


      public void WaitForFrame(int detectorsPack)
      {
         _mediaSource.WaitForFrame(detectorsPack);
      }

      public IRecordSource CreateStream(ReadOnlyCollection<TrackChannels> filteredDetectorInfos, Logging.BufferAllocator detectorsPack)
      {
         lock( _syncRoot )
         {
            ThrowIfDisposed();
            RtpPacketsReader Listener = new RtpPacketsReader(filteredDetectorInfos, detectorsPack, _mediaSource);
            // Lets the reader remove itself from _listeners when it is disposed.
            Listener.Disposed(OnListenerDisposed);
            _listeners.Add(Listener);
            return Listener;
         }
      }

      private static bool IsArchiveMatch(SessionDescription _source,
         RequestParameters rtspQueryParams,
         Logging.ChannelInfo2 channel)
      {
         if( !rtspQueryParams.GetIsArchive() )
         {
            return false;
         }

         // Once the session is marked enabled, no further archive request joins it.
         if( _source.GetIsEnabled() )
         {
            return false;
         }

         // Sound state is compared only when the channel has both sound and sound recording on.
         if( channel.IsSoundOn && channel.IsSoundRecOn && _source.GetIsSoundOn() != rtspQueryParams.GetIsSoundOn())
         {
            return false;
         }

         // Speeds are compared with a tolerance, so 1.0 against 1.0005 matches but 1.0 against
         // 1.002 does not.
         if( Math.Abs(_source.GetSpeed() - rtspQueryParams.GetSpeed()) > 0.001
            || _source.GetStartTime() != rtspQueryParams.GetStartTime()
            || _source.GetIsForward() != rtspQueryParams.GetIsForward() )
         {
            return false;
         }

         // The channel number works as a join counter and is incremented even when the checks
         // below reject. Example without sound: a counter of 2 becomes 3 and matches; the next
         // request makes it 4, which sets enabled and returns false.
         _source.SetChannelNumber(_source.GetChannelNumber() + 1);

         if( !rtspQueryParams.GetIsSoundOn()
             && _source.GetChannelNumber() > 3 )
         {
            _source.SetIsEnabled(true);
            return false;
         }

         // With sound, up to 4 is accepted and 5 closes the session.
         if( _source.GetChannelNumber() > 4 )
         {
            _source.SetIsEnabled(true);
            return false;
         }

         return true;
      }

      private static bool IsLiveMatch(SessionDescription _source,
         RequestParameters rtspQueryParams,
         Logging.ChannelInfo2 channel)
      {
         // Sound state matters only if the channel has sound on; otherwise any live request on the
         // same channel and stream type matches.
         if( channel.IsSoundOn && _source.GetIsSoundOn() != rtspQueryParams.GetIsSoundOn() )
         {
            return false;
         }

         return true;
      }

      private static bool IsSameChannel(SessionDescription _source,
         RequestParameters rtspQueryParams,
         Logging.ChannelInfo2 channel)
      {
         // A missing session never matches, so TryMatch returns false rather than throwing here.
         if( _source == null )
         {
            return false;
         }

         if( _source.ChannelId != channel.Id )
         {
            return false;
         }

         if( _source.GetStreamType() != rtspQueryParams.GetStreamType() )
         {
            return false;
         }

         return true;
      }

      public void Restart()
      {
         lock( _syncRoot )
         {
            // Runs under the lock so that a start cannot interleave with the last reader's removal
            // stopping the source.
            _mediaSource.Start();
         }
      }

      #region Private functions

      private void OnMediaSourceStopped()
      {
         // Copied to a local so that Dispose nulling Closed between the check and the call cannot
         // cause a null invocation.
         Action<RtspSource> disposedEventHandler = Closed;
         if( disposedEventHandler != null )
         {
            disposedEventHandler(this);
         }
      }

      private void ThrowIfDisposed()
      {
         if( _isDisposed )
         {
            // Checked only by CreateStream, so no new reader attaches after Dispose.
            throw new RtspDisposedException("RtspSource");
         }
      }

      private void OnListenerDisposed(IRecordSource Listener)
      {
         lock( _syncRoot )
         {
            _listeners.Remove(Listener);
            // The source is stopped rather than disposed, so Restart can resume it for later
            // readers.
            if( _listeners.Count == 0 )
            {
                StopMediaSource();
            }
         }
      }

      private void StopMediaSource()
      {
         _mediaSource.Stop();
      }

      #endregion
   }
   #pragma warning restore 1591
}
