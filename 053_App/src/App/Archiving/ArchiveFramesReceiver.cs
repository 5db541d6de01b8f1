/*
 * Downloads archive frames from a server on a worker thread and passes them to a FrameSender in
 * batches. RunDownloadFrames builds a request with CreateRequest, opens an ArchiveConnection and
 * pulls objects through GetNextObject. Raw frames go to ProcessIFrame and end markers go to
 * ProcessEndOfArchive. Video and sound frames collect in two separate lists, which FlushIFrames
 * and FlushSoundFrames wrap into ArchiveFrame objects and then clear. An ArchiveReceiveException
 * (inactivity or a null object) closes the current connection and starts a new request. An
 * EndOfArchiveException ends the thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ArchiveEpisodes;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using AppServices;
using Utilities;


namespace App.Archiving
{
  /// <summary>
  /// Получатель кадров архива с сервера
  /// </summary>
  internal class ArchiveFramesReceiver : ArchiveFramesReceiverBase
  {
    #region Поля

    /// <summary>
    /// Authorization data sent with every request that CreateRequest builds.
    /// </summary>
    private readonly AuthInfo _authInfo;

    private readonly ServerUrls _serverUrls;

    /// <summary>
    /// Отправляем запрос к серверу от имени 
    /// </summary>
    private readonly long _userSysId;

    /// <summary>
    /// Список буферизованных кадров
    /// </summary>
    private readonly List<RawFrameWrapper> _bufferIFrames = new List<RawFrameWrapper>();

    /// <summary>
    /// Sound frames are buffered and flushed separately from video frames, so each batch holds only
    /// one frame type.
    /// </summary>
    private readonly List<RawFrameWrapper> _bufferSoundFrames = new List<RawFrameWrapper>();

    /// <summary>
    /// Время последней активности в миллисекундах
    /// </summary>
    private int _lastFrameActivityTimeout = Environment.TickCount;

    /// <summary>
    /// Таймаут для свзяи с сервером
    /// </summary>
    private const int Timeout = 15000;

    private readonly DeviceTypes.Logger _logger = ErrorLogger.GetLogger("ArchiveService");

    #endregion

    #region Методы

    #region Конструктор

    /// <summary>
    /// The base receives the parameters, the sender and the channel id; this class keeps only what
    /// each new EpisodeFramesRequest needs.
    /// </summary>
    public ArchiveFramesReceiver(ArchiveFramesReceiverParams frameBuilder, FrameSender receiveFramesCaller, int archiveChannelId, AuthInfo authInfo, ServerUrls serverUrls, long userSysId)
      : base(frameBuilder, receiveFramesCaller, archiveChannelId)
    {
      _authInfo = authInfo;
      _serverUrls = serverUrls;
      _userSysId = userSysId;
    }

    #endregion Конструктор

    #region Рабочие методы

    /// <summary>
    /// Рабочий метод потока подключения к серверу
    /// </summary>
    protected override void RunDownloadFrames(ThreadArgs args)
    {
      // If the thread argument is not ArchiveFramesReceiverParams, the method returns before the
      // try block, so SetFinished is not called on this path.
      ArchiveFramesReceiverParams param = args.Parameter as ArchiveFramesReceiverParams;
      if (param == null)
      {
        _logger.Error("DownloadFramesWorkFunc not started. InitReceiverParams == null");
        return;
      }

      try
      {
        _logger.Verbose("Initialize: find archives");

        // Only the first request uses the caller's SearchType; every reconnect uses the strict
        // Greater or Less search that CreateRequest picks.
        bool firstTry = true;
        while (args.IsNotCanceled && !ClientClosed)
        {
          EpisodeFramesRequest request = CreateRequest(param, firstTry);
          firstTry = false;

          _logger.Verbose(string.Format("Try connect: url={0}, ", _serverUrls) + 
                          string.Format("timeLocal={0:O}", param.VideoLink.timestmp.ToLocalTime()));

          // The connection is disposed on every pass of the outer loop, including when an
          // ArchiveReceiveException ends the inner loop.
          using (var conn = new ArchiveConnection(request))
          {
            _logger.Verbose("Connected to archive");

            try
            {
              // Restarts the inactivity clock and drops any frames buffered on the previous
              // connection, so a retry never flushes a batch mixed from two connections.
              ResetTimeout();

              while (args.IsNotCanceled && !ClientClosed)
              {
                // Null means the sender is not connected and GetNextObject has already slept, so
                // the loop only rechecks cancellation.
                object incomeObject = GetNextObject(conn);
                if (incomeObject == null)
                  continue;
                // ClientClosed is checked again because the receive may have blocked while the
                // client closed.
                if (ClientClosed)
                  break;
                // ProcessEndOfArchive always throws, so the lines below run only for other
                // objects.
                if (incomeObject is EndOfArchiveFrame)
                  ProcessEndOfArchive(param);
                RawFrameWrapper rawFrame = incomeObject as RawFrameWrapper;
                if (rawFrame != null)
                  ProcessIFrame(rawFrame, param);
              }
            }
            catch (ArchiveReceiveException exc)
            {
              // Only the inner loop ends here; the outer loop builds a new request and reconnects
              // while the thread is not canceled.
              _logger.Debug(exc, "Timeout exception: " + exc.Message);
            }
          }
        }
      }
      catch (EndOfArchiveException eror)
      {
        // The normal exit after the end-of-archive marker has been sent.
        _logger.Verbose("Finish: reason = " + eror.Message);
      }
      catch (ServerConnectionException eror)
      {
        _logger.Debug(eror, "Finish: connection exception");
        // Sends an ArchiveFrame that carries only the session id and the video type, with no frame
        // data.
        ReceiveFramesCaller.ProcessFrame(new ArchiveFrame(param.SessionId, FrameTypes.Video));
      }
      catch (Exception eror)
      {
        ErrorLogger.ErrorInOperation(eror, "Unknown exception in receiving archive episode frames");
        _logger.Debug(eror, "Unknown exception in receiving archive episode frames");
        ReceiveFramesCaller.ProcessFrame(new ArchiveFrame(param.SessionId, FrameTypes.Video));
      }
      finally
      {
        // Runs on every path out of the try block, including the normal end of archive.
        ReceiveFramesCaller.SetFinished(true);
      }
    }

    /// <summary>
    /// Обработать кадр
    /// <param name="frame">Кадр</param>
    /// </summary>
    private void ProcessIFrame(RawFrameWrapper frame, ArchiveFramesReceiverParams param)
    {
      // Every frame counts as activity for the 15000 ms inactivity check.
      _lastFrameActivityTimeout = Environment.TickCount;
      // Frames that are neither video nor sound are not buffered and never sent.
      if (frame.IsVideoFrame())
        _bufferIFrames.Add(frame);
      else if (frame.IsSoundFrame())
        _bufferSoundFrames.Add(frame);

      // Frames keep accumulating only in forward playback with OneVideoFrameOnly set. Otherwise
      // each frame is flushed at once, so every batch holds one frame; for example, in backward
      // playback each video frame becomes its own ArchiveFrame.
      if (!param.IsForward || !param.OneVideoFrameOnly)
      {
        if (frame.IsVideoFrame())
          FlushIFrames(param);
        else if (frame.IsSoundFrame())
          FlushSoundFrames(param);
      }
    }

    /// <summary>
    /// Обработать конец архива
    /// </summary>
    /// <param name="param">Параметры подключения</param>
    private void ProcessEndOfArchive(ArchiveFramesReceiverParams param)
    {
      // The remaining buffers are flushed first, so their frames reach the sender before the end
      // marker.
      if (_bufferIFrames.Any())
        FlushIFrames(param);      
      if (_bufferSoundFrames.Any())
        FlushSoundFrames(param);
      
      // The end marker is an ArchiveFrame with no frame reference or link and the final flag set
      // to true.
      ReceiveFramesCaller.ProcessFrame(
        new ArchiveFrame(
          param.SessionId,
          FrameTypes.Video,
          null,
          null,
          true
        )
      );
      
      // The exception unwinds both loops in RunDownloadFrames and ends the download.
      throw new EndOfArchiveException("End Of Archive");
    }

    /// <summary>
    /// Создать запрос на подключение
    /// </summary>
    /// <param name="frameBuilder">Параметры получения кадров</param>
    /// <param name="firstTry">Првоое подключение?</param>
    /// <returns></returns>
    private EpisodeFramesRequest CreateRequest(ArchiveFramesReceiverParams frameBuilder, bool firstTry)
    {
      FrameLink videoLink = frameBuilder.VideoLink;
      // If the parameters carry a sound link, the video link is used in its place; if they do not,
      // the sound link stays null.
      FrameLink soundLink = frameBuilder.SoundLink == null ? null : videoLink;

      // The first try uses the caller's search type; later tries use GreaterAndNotGreaterEqualCost
      // when IsForward is set and LessAndNotLessEqualCost otherwise.
      SearchTypes searchType = firstTry
        ? frameBuilder.SearchType
        : frameBuilder.IsForward
          ? SearchTypes.GreaterAndNotGreaterEqualCost
          : SearchTypes.LessAndNotLessEqualCost;
      
      // Every field is copied from the caller's parameters except the sound link and the search
      // type chosen above.
      var newParam = new ArchiveFramesReceiverParams(
        frameBuilder.GroupId, 
        frameBuilder.ChannelId, 
        videoLink, 
        soundLink,
        frameBuilder.SessionId, 
        frameBuilder.IsForward, 
        frameBuilder.Speed,
        frameBuilder.CanSkipFrames, 
        frameBuilder.ForceOnlyI, 
        frameBuilder.ForceOnlyIfromDb,
        frameBuilder.OneVideoFrameOnly, 
        searchType, 
        frameBuilder.DisableOldArchive);

      // ClientConnectionId comes from the base class, and _userSysId is passed as the requesting
      // user.
      return new EpisodeFramesRequest(_serverUrls, newParam, ClientConnectionId, _userSysId, _authInfo);
    }

    /// <summary>
    /// Сбросить таймаут и очистить буферы
    /// </summary>
    private void ResetTimeout()
    {
      _lastFrameActivityTimeout = Environment.TickCount;
      ClearIFrames();
      ClearSoundFrames();
    }

    /// <summary>
    /// Получить следующий объект из сетевого канала
    /// </summary>
    /// <param name="connection">Подключение</param>
    /// <returns>Полученный объект</returns>
    private object GetNextObject(ArchiveConnection connection)
    {
      // While the sender is disconnected, the activity time is not refreshed, so the wait still
      // counts toward the inactivity timeout once the sender reconnects.
      if (!ReceiveFramesCaller.IsConnected())
      {
        Thread.Sleep(TimerForConnection);
        return null;
      }
      // If no object has arrived within Timeout (15000 ms), an ArchiveReceiveException forces a
      // reconnect.
      if (TimeHelper.IsExpired(_lastFrameActivityTimeout, Timeout))
        throw new ArchiveReceiveException("no activity detected");

      var receivedObject = connection.GetNextObject();

      // The activity time is refreshed after every receive, even when the object is null.
      _lastFrameActivityTimeout = Environment.TickCount;

      // A null object from the connection is treated as a broken stream and triggers a reconnect.
      if (receivedObject == null)
        throw new ArchiveReceiveException("received null object");

      return receivedObject;
    }

    /// <summary>
    /// Сбросить кадры из буфера
    /// </summary>
    /// <param name="param">Параметры получения кадров</param>
    private void FlushIFrames(ArchiveFramesReceiverParams param)
    {
      // Last() throws on an empty list, so callers flush only after adding a frame or after
      // checking Any(); the link carries the timestamp of the newest buffered frame.
      var videoFrame = new ArchiveFrame(param.SessionId,
        FrameTypes.Video,
        new FrameRef(_bufferIFrames.ToArray(), param.ChannelId),
        new FrameLink(param.ChannelId, _bufferIFrames.Last().TimeStamp)
      );
      // The batch is disposed as soon as ProcessFrame returns.
      using (videoFrame) ReceiveFramesCaller.ProcessFrame(videoFrame);
      
      ClearIFrames();
    }

    /// <summary>
    /// Сбросить кадры из буфера
    /// </summary>
    /// <param name="param">Параметры получения кадров</param>
    private void FlushSoundFrames(ArchiveFramesReceiverParams param)
    {
      // Works like the video flush and has the same precondition that the buffer is not empty.
      var soundFrame = new ArchiveFrame(param.SessionId,
        FrameTypes.Sound,
        new FrameRef(_bufferSoundFrames.ToArray(), param.ChannelId),
        new FrameLink(param.ChannelId, _bufferSoundFrames.Last().TimeStamp)
      );
      using (soundFrame) ReceiveFramesCaller.ProcessFrame(soundFrame);

      ClearSoundFrames();
    }

    /// <summary>
    /// Очистить буфер видеокадров
    /// </summary>
    private void ClearIFrames()
    {
      // DelConsumersForIEnumerable runs on the buffered frames before the list is emptied, so it
      // must come before Clear.
      _bufferIFrames.DelConsumersForIEnumerable();
      _bufferIFrames.Clear();
    }

    /// <summary>
    /// Очистить буфер звуковых кадров
    /// </summary>
    private void ClearSoundFrames()
    {
      _bufferSoundFrames.DelConsumersForIEnumerable();
      _bufferSoundFrames.Clear();
    }
    
    #region Exception types

    /// <summary>
    /// Used only as a signal to leave RunDownloadFrames after the end of the archive.
    /// </summary>
    private class EndOfArchiveException : Exception
    {
      public EndOfArchiveException(string message) : base(message) { }
    }

    /// <summary>
    /// Ends only the current connection; RunDownloadFrames catches it inside the outer loop and
    /// then reconnects.
    /// </summary>
    private class ArchiveReceiveException : Exception
    {
      public ArchiveReceiveException(string message) : base(message) {}
    }

    #endregion Exception Types

    #endregion Рабочие методы

    #endregion Методы
  }
}
