/*
 * Serves one client connection on a background thread. RtspRequest starts the thread, which builds
 * an RtspRequestProcessor that reads the first message and classifies it. If this server is
 * recording and the message names another server's channel, RtspRequestProxy relays bytes both
 * ways to that server. An HTTP POST starts a base64 text tunnel. Any other message opens a message
 * channel and runs a command loop that sends responses and pushes records while streaming.
 * RtspRequestParams bundles the shared dependencies, and Dispose flags stop the loops at their
 * next check.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Text.RegularExpressions;
using Gardalor.Util;

using Gardalor.Config;

using Gardalor.ClientServer.Rtsp.Responses;
using Gardalor.ClientServer.Rtsp.Requests;
using Gardalor.ClientServer.Rtsp.Exceptions;
using Logging;
using ServerCore;
using ResponseAction = Gardalor.ClientServer.Rtsp.Responses.Action;

namespace RequestProcessors
{
  /// <summary>
  /// Proxy to target server (B)
  /// </summary>
  class RtspRequestProxy : IDisposable
  {
    readonly IArchiveSessionState _netClient;
    readonly BufferAllocator _bytesMemoryManager;
    readonly int _sendReceiveTimeout;
    readonly IStreamRegistry _config;
    /// <summary>
    /// Set by Dispose and polled by the relay loop in ProxyRequestToServer, so disposing from
    /// another thread ends the relay; volatile keeps that cross-thread read fresh.
    /// </summary>
    volatile bool _isDisposed;

    public RtspRequestProxy(IArchiveSessionState client, BufferAllocator mem, int rtspTransmisionTimeout, IStreamRegistry rtspServerConfigProvider)
    {
      _netClient = client;
      _bytesMemoryManager = mem;
      _sendReceiveTimeout = rtspTransmisionTimeout;
      _config = rtspServerConfigProvider;
    }

    public void Dispose()
    {
      _isDisposed = true;
    }


    /// <summary>
    /// Captures lazily from just after "channelid=" up to the first whitespace or '&amp;'. For
    /// example, "...?channelid=abc&amp;x=1 RTSP/1.0" gives "abc". The match is case-sensitive, and
    /// with no match the group value is empty.
    /// </summary>
    static readonly Regex channelIdRegex = new Regex("(?<=channelid=)(?<channelId>.*?)[\\s\\&]");


    /// <summary>
    /// Returns true only for a non-HTTP command that lacks the proxy marker and carries a non-empty
    /// Guid channel id. That id must not be a stream of this server and must be a key in the
    /// servers config's ChannelBindings.
    /// </summary>
    public bool ShouldBeProxed(string command, CommandTypes type)
    {
      if (type == CommandTypes.HttpGet || type == CommandTypes.HttpPost)
        return false;

      // ProxyRequestToServer adds this marker header to forwarded commands, so the receiving
      // server handles them locally instead of forwarding them again.
      if (command.Contains("IsDortevikProxyRequest"))
      {
        return false;
      }


      Guid channelIdSpecified;
      // An unmatched regex yields an empty string, which TryParse rejects, so the command is not
      // proxied.
      if (!Guid.TryParse(channelIdRegex.Match(command).Groups["channelId"].Value, out channelIdSpecified))
        return false;

      if (channelIdSpecified == Guid.Empty)
        return false;
      var thisOwnChannel = _config.FindStream(channelIdSpecified);
      if (thisOwnChannel != null)

        return false; // this is our own channel no need to proxy

      var isOtherServersChannel = _config.LoadServersConfig().ChannelBindings.ContainsKey(channelIdSpecified);
      return isOtherServersChannel;
    }

    /// <summary>
    /// Assumes ShouldBeProxed returned true for this command. Otherwise Guid.Parse, the dictionary
    /// indexer or First throws. It blocks for the whole relay.
    /// </summary>
    public void ProxyRequest(string command)
    {
      var rtspServerConfig = _config.LoadServersConfig();
      var channelId = Guid.Parse(channelIdRegex.Match(command).Groups["channelId"].Value);
      var channelBinding = rtspServerConfig.ChannelBindings[channelId];

      var destinationServer = rtspServerConfig.Servers.First(server => server.Id == channelBinding.ServerId);
      var destAddress = destinationServer.ServerNetworkInfo.Ip;
      ProxyRequestToServer(destAddress, command);
    }
    private void ProxyRequestToServer(string server, string command)
    {
      // The loop polls every 50 ms, so this counts the idle rounds allowed. For example, 5000 ms
      // gives 100 rounds, about 5 s of silence. Below 50 it is 0, so the first idle round throws.
      var maxTimeoutsCount = _sendReceiveTimeout / 50;
      var currentTimoutsCount = 0;
      using (LargeBufferTcpClient remoteRtspServerProxy = CreateProxyToServer(server))
      {
        // Puts the marker header ahead of every "CSeq:" occurrence. A command without "CSeq:" is
        // sent unmarked.
        var proxyCommandString = command.Replace("CSeq:", "IsDortevikProxyRequest: true\r\nCSeq:");
        var bytes = System.Text.Encoding.UTF8.GetBytes(proxyCommandString);
        // Copies the bytes into an allocator buffer that is released once SetState has sent it.
        using (var sendingBytesContainer = _bytesMemoryManager.Take(bytes))
        {
          remoteRtspServerProxy.SetState(sendingBytesContainer);
        }

        // Has no other normal exit: it ends on disposal, on the idle timeout exception, or on an
        // I/O exception.
        while (!_isDisposed)
        {
          // Checks the remote server's connection; whatever arrives there is written to the
          // client.
          bool hasDataFromClient = remoteRtspServerProxy.GetAvailableBytes() > 0;
          if (hasDataFromClient)
          {
            using (var bytesContainer = remoteRtspServerProxy.GetState(_bytesMemoryManager))
            {
              _netClient.SetState(bytesContainer);
            }
          }

          // Checks the client's connection; its bytes are written to the remote server.
          var hasDataFromRemoteServer = _netClient.GetAvailableBytes() > 0;
          if (hasDataFromRemoteServer)
          {
            using (var bytesContainer = _netClient.GetState(_bytesMemoryManager))
            {
              remoteRtspServerProxy.SetState(bytesContainer);
            }
          }

          // Any traffic in either direction resets the idle count.
          if (hasDataFromClient || hasDataFromRemoteServer)
            currentTimoutsCount = 0;
          else
          {
            currentTimoutsCount++;
            if (currentTimoutsCount > maxTimeoutsCount)
            {
              throw new RtspException("Proxy connection timeout. No data from both servers");
            }
            Thread.Sleep(50);
          }
        }
      }
    }

    private LargeBufferTcpClient CreateProxyToServer(string server)
    {
      // The send and receive timeouts apply to later I/O; Connect itself blocks until it succeeds
      // or throws.
      var channel = new TcpClient()
      {
        ReceiveTimeout = _sendReceiveTimeout,
        SendTimeout = _sendReceiveTimeout,
      };
      var port = _config.ChannelCount();
      MediaLog.LogDebugTrace($"Creating proxy to other server {server}:{port}");
      channel.Connect(server, port);
      return new LargeBufferTcpClient(channel);
    }

  }


  /// <summary>
  /// Runs one RtspRequestProcessor on its own thread and raises OnFinished when the work ends.
  /// </summary>
  class RtspRequest : IDisposable
  {
    readonly RtspRequestParams _params;
    RtspRequestProcessor _processor;
    volatile bool _isDisposed;


    /// <summary>
    /// Raised on the worker thread from Run's finally block, or synchronously in Start when
    /// starting fails, so handlers run on that thread.
    /// </summary>
    public event Action<RtspRequest> OnFinished;

    public RtspRequest(RtspRequestParams rtspRequestParams)
    {
      if (rtspRequestParams == null) throw new ArgumentNullException("rtspRequestParams");

      _params = rtspRequestParams;
    }

    /// <summary>
    /// If the object is disposed or the thread cannot start, OnFinished is raised before the
    /// exception is rethrown, so the owner is told either way.
    /// </summary>
    public void Start()
    {
      try
      {
        CheckNotDisposed();
        ThreadWrapper.Run(Run, "RtspRequest: " + _params.NetClient.SessionKey, System.Threading.ThreadPriority.BelowNormal, ThreadUtils.ThreadMaxStackSize);
      }
      catch (Exception)
      {
        NotifyFinished();
        throw;
      }
    }

    private void CheckNotDisposed()
    {
      if (_isDisposed)
        throw new ObjectDisposedException("RtspRequest");
    }

    /// <summary>
    /// The inner catches log by exception type and stay silent once disposed. The outer catch logs
    /// anything thrown by NotifyFinished or its handlers, so no exception escapes the thread.
    /// </summary>
    private void Run(ThreadArgs args)
    {
      try
      {
        try
        {
          MediaLog.LogDebugTrace("+++Request started");

          // Banned sessions return before a processor exists; the finally block still raises
          // OnFinished.
          if (_params.AntiFlooder.IsBanned(_params.NetClient.SessionKey))
          {
            MediaLog.LogDebugMessage("Antiflood ban.");
            return;
          }

          // Stored in a field before Process runs so that Dispose on another thread can reach it
          // and stop its loops.
          _processor = new RtspRequestProcessor(_params);
          _processor.Process(args.CancellationToken);
        }
        catch (RtspTimeoutException ex)
        {
          if (!_isDisposed) //ignore all exceptions if disposed
            MediaLog.LogDebugError(ex, "Rtsp Request (2)");
        }
        catch (RtspDisposedException ex)
        {
          if (!_isDisposed) //ignore all exceptions if disposed
            MediaLog.LogDebugError(ex, "Rtsp Request (4)");
        }
        catch (System.IO.IOException ex)
        {
          if (!_isDisposed) //ignore all exceptions if disposed
            MediaLog.LogDebugError(ex, "Rtsp Request (5)");
        }
        catch (Exception ex)
        {
          if (!_isDisposed) //ignore all exceptions if disposed
            MediaLog.LogError(ex, "Rtsp Request (6)");
        }
        finally
        {
          NotifyFinished();
        }
      }
      catch (Exception ex)
      {
        MediaLog.LogError(ex, "Rtsp Request (7)");
      }
    }

    private void NotifyFinished()
    {
      MediaLog.LogDebugTrace("---Request finished");
      // Copying to a local avoids a race where the last handler unsubscribes between the null
      // check and the call.
      var finishedAction = OnFinished;
      if (finishedAction != null) finishedAction(this);
    }

    public void Dispose()
    {
      // Repeat calls do nothing; the processor is disposed at most once from here.
      if (_isDisposed) return;
      _isDisposed = true;
      if (_processor != null)
        _processor.Dispose();
    }
  }


  class RtspRequestProcessor : IDisposable
  {
    /// <summary>
    /// Static, so every processor in the process shares them. They carry a response's
    /// ReadyToReadTimestamp and ChannelId into later HandleRequest calls, even across connections,
    /// until a PlayInfo response clears them.
    /// </summary>
    private static Guid? _lastChannelId = null;
    private static DateTime? _lastReadyToReadTimestamp = null;

    readonly IArchiveSessionState _netClient;
    readonly IArchiveEpisodeStore _mediaSourcesStorage;
    readonly IVideoArchive _videoArchive;
    readonly ISessionFactory _textMessagersProvider;
    readonly BufferAllocator _bytesMemoryManager;
    readonly DiagnosticsScope _antiFlooder;
    readonly int _rtspTransmisionTimeout;
    readonly RtspAuthorizer _authorizer;
    readonly IStreamRegistry _config;
    readonly RtspRequestProxy _proxy;
    volatile bool _isDisposed;
    RtspRequestHandler _requestHandler;

    public RtspRequestProcessor(RtspRequestParams parameters)
    {
      if (parameters.NetClient == null) throw new ArgumentNullException("netClient");
      if (parameters.MediaSourcesStorage == null) throw new ArgumentNullException("mediaSourceInfoProvider");
      if (parameters.TextMessagersProvider == null) throw new ArgumentNullException("textMessagersProvider");
      if (parameters.TextMessagersProvider == null) throw new ArgumentNullException("bytesMemoryManager");

      _netClient = parameters.NetClient;
      _mediaSourcesStorage = parameters.MediaSourcesStorage;
      _textMessagersProvider = parameters.TextMessagersProvider;
      _bytesMemoryManager = parameters.BytesMemoryManager;
      _antiFlooder = parameters.AntiFlooder;
      _rtspTransmisionTimeout = parameters.RtspTransmisionTimeout;
      _authorizer = parameters.Authorizer;
      _config = parameters.Config;
      _videoArchive = parameters.VideoArchive;
      _proxy = new RtspRequestProxy(_netClient, _bytesMemoryManager, _rtspTransmisionTimeout, _config);
    }

    /// <summary>
    /// Only flags disposal and disposes the proxy. The handler and channel are left to Process, and
    /// errors are logged, not thrown.
    /// </summary>
    public void Dispose()
    {
      try
      {
        if (_isDisposed) return;
        _isDisposed = true;
        _proxy.Dispose();
      }
      catch (Exception ex)
      {
        MediaLog.LogError(ex, "Rtsp(675)");
      }
    }

    public void Process(CancellationToken cancellationToken)
    {
      if (_antiFlooder.IsBanned(_netClient.SessionKey))
        return;

      string rtspCommand;
      CommandTypes commandType;

      using (var rtspCommandBytes = _netClient.GetState(_bytesMemoryManager))
      {

        // Decodes only the filled segment, given by offset and count, of the buffer's array.
        rtspCommand = System.Text.Encoding.UTF8.GetString(rtspCommandBytes.GetArray(), rtspCommandBytes.GetArrayOffset(), rtspCommandBytes.Count);
      }

      commandType = CommandParser.ToCommandType(rtspCommand);
      if (commandType == CommandTypes.Unknown)
      {
        throw new RtspException("Can't parse Unknown command: " + rtspCommand);
      }

      MediaLog.LogDebugMessage("First request: " + rtspCommand);

      // Proxying is considered only while recording. ProxyRequest then owns the connection until
      // the relay ends.
      if (_config.IsRecording() && _proxy.ShouldBeProxed(rtspCommand, commandType))
      {
        _proxy.ProxyRequest(rtspCommand);
        return;
      }

      if (commandType == CommandTypes.HttpPost)
      {
        ProcessPostRequest(_textMessagersProvider, rtspCommand);
        return;
      }


      // For HttpGet, CreateTextMessager replaces rtspCommand and commandType with the first
      // command read through the new channel.
      using (IMessageChannel textMessager = CreateTextMessager(_textMessagersProvider, ref rtspCommand, ref commandType))
      {


        ///create request handler

        _requestHandler = new RtspRequestHandler(_bytesMemoryManager, _mediaSourcesStorage, _videoArchive, _authorizer, _config, _netClient.IsActive);

        // Tracks the active record source; the finally block below disposes whatever is still held
        // at exit.
        bool streamingWasStarted = false;
        IRecordSource rtspResposeBytes = null;
        try
        {
          while (!cancellationToken.IsCancellationRequested && !_isDisposed)
          {

            // Commands that are not processable skip handling, but the loop still reads the next
            // command.
            if (CommandParser.IsProcessable(rtspCommand))
            {
              var response = _requestHandler.HandleRequest(rtspCommand, _lastReadyToReadTimestamp, _lastChannelId);
              // Clearing happens first, so a PlayInfo response that also has a
              // ReadyToReadTimestamp sets the shared values again just below.
              if (response.Response is PlayInfo)
              {
                _lastReadyToReadTimestamp = null;
                _lastChannelId = null;
              }
              if (response.ReadyToReadTimestamp.HasValue)
              {
                _lastReadyToReadTimestamp = response.ReadyToReadTimestamp;
                _lastChannelId = response.ChannelId;
              }
              var responseString = response.Response.BuildResponse();


              MediaLog.LogDebugMessage("Rtsp response: " + responseString);

              textMessager.SendMessage(responseString);

              // Stopping frees the current record source before a later start can replace it. A
              // start without a preceding stop disposes the old one before replacing it.
              if (response.haveToDo == ResponseAction.StopFramesSending)
              {
                streamingWasStarted = false;
                if (rtspResposeBytes != null)
                  rtspResposeBytes.Dispose();
                rtspResposeBytes = null;
              }
              if (response.haveToDo == ResponseAction.StartFramesSending)
              {
                // The ReferenceEquals check keeps a handler that returns the same source again
                // from having it disposed right before reuse.
                if (rtspResposeBytes != null && !ReferenceEquals(rtspResposeBytes, response.Bytes))
                  rtspResposeBytes.Dispose();
                rtspResposeBytes = response.Bytes;
                streamingWasStarted = true;
              }
              // The response has already been sent, so the client receives it before the loop
              // ends.
              if (response.haveToDo == ResponseAction.TerminateSession)
              {
                break;
              }
              if (response.handlingResult == HandlingResult.ClientUnauthorized)
              {


                // Each unauthorized response counts as one attempt. Once the client is banned, the
                // loop ends and the connection's processing finishes.
                _antiFlooder.DetectAuthorizationTry(_netClient.SessionKey, "RTSP auth fail");

                if (_antiFlooder.IsBanned(_netClient.SessionKey)) // check if we got antiflood
                {
                  MediaLog.LogDebugMessage(string.Format("Client {0} was banned.", _netClient.SessionKey));
                  break;
                }
              }
            }

            // Pushes records to the client in rounds bounded by the transmission timeout while
            // streaming is on and the channel's IsConnected is false. No new command is read until
            // this loop ends.
            while (!cancellationToken.IsCancellationRequested && streamingWasStarted && !textMessager.IsConnected)
            {
              using (var packets = rtspResposeBytes.EnumerateRecords(_rtspTransmisionTimeout))
              {
                foreach (var packet in packets)
                {
                  _netClient.SetState(packet);
                }
              }
            }
            // The result is taken as the text of the next command.
            rtspCommand = textMessager.GetRemoteAddress();
            MediaLog.LogDebugMessage("Rtsp request: " + rtspCommand);
          }
        }
        finally
        {
          if (rtspResposeBytes != null)
            rtspResposeBytes.Dispose();
        }
      }
    }

    /// <summary>
    /// For HttpGet, creates a named session keyed by the WebSocketKey, sends the HTTP OK reply and
    /// reads the first real command; other types get a plain session. On failure the partly built
    /// channel is disposed before rethrowing, and only non-RtspException errors are logged.
    /// </summary>
    private IMessageChannel CreateTextMessager(ISessionFactory sessionFactory, ref string rtspCommand, ref CommandTypes commandType)
    {
      IMessageChannel messager = null;
      try
      {
        if (commandType == CommandTypes.HttpGet)
        {
          var getRequest = HttpWrapper.TryParse(rtspCommand);
          if (getRequest == null)
            throw new RtspException("Can't parse HttpGet command");
          var httpGetResponse = getRequest.HttpOkResponse();
          messager = sessionFactory.CreateNamedSession(_netClient, _bytesMemoryManager, getRequest.WebSocketKey);
          messager.SendMessage(httpGetResponse.BuildResponse());
          rtspCommand = messager.GetRemoteAddress();
          commandType = CommandParser.ToCommandType(rtspCommand);
        }
        else
        {
          messager = sessionFactory.CreateSession(_netClient, _bytesMemoryManager);
        }
      }
      catch (RtspException)
      {
        if (messager != null)
          messager.Dispose();
        throw;
      }
      catch (Exception ex)
      {
        MediaLog.LogDebugError(ex, "Rtsp -> CreateTextMessager");
        if (messager != null)
          messager.Dispose();
        throw;
      }

      return messager;
    }

    /// <summary>
    /// The body, or the first message read when the body is empty, is base64 text. Each round
    /// decodes it to UTF-8, sends the result and reads the next one until disposal. Input that is
    /// not valid base64 throws FormatException from Convert.
    /// </summary>
    private void ProcessPostRequest(ISessionFactory sessionFactory, string rtspCommand)
    {
      var postRequest = HttpPostWrapper.TryParse(rtspCommand);
      if (postRequest == null)
        throw new RtspException("Can't parse HttpPost command.");

      using (IMessageChannel messager = sessionFactory.CreateLabeledSession(_netClient, _bytesMemoryManager, postRequest.WebSocketKey))
      {
        string rdp = postRequest.BodyContent;

        // HTTP POST request contains content body wrapped in BASE64 encoding
        if (string.IsNullOrEmpty(rdp))
        {
          MediaLog.LogDebugMessage("Base64 Request before");
          rdp = messager.GetRemoteAddress();
        }

        if (string.IsNullOrEmpty(rdp))
          throw new RtspException("Can't parse HttpPost command : not found base64 content.");

        while (!_isDisposed)
        {

          var buffer = Convert.FromBase64String(rdp);
          var wasRdpBytes = System.Text.Encoding.UTF8.GetString(buffer);

          messager.SendMessage(wasRdpBytes);
          rdp = messager.GetRemoteAddress();
        }

      }
    }
  }


  /// <summary>
  /// Immutable bundle of per-connection dependencies. The constructor rejects null client, storage,
  /// session factory, allocator and anti-flooder; authorizer, config and video archive are stored
  /// unchecked.
  /// </summary>
  class RtspRequestParams
  {
    readonly IArchiveSessionState _netClient;
    readonly IArchiveEpisodeStore _mediaSourcesStorage;
    readonly IVideoArchive _videoArchive;
    readonly ISessionFactory _textMessagersProvider;
    readonly BufferAllocator _bytesMemoryManager;
    readonly DiagnosticsScope _antiFlooder;
    readonly int _rtspTransmisionTimeout;
    readonly RtspAuthorizer _authorizer;
    readonly IStreamRegistry _config;

    public RtspRequestParams(IArchiveSessionState client, RtspAuthorizer authorizer, IStreamRegistry rtspServerConfigProvider, IArchiveEpisodeStore sourcesStorage, ISessionFactory mgsr, IVideoArchive videoArchive, BufferAllocator bm, DiagnosticsScope antiFlooder, int RtspTransmisionTimeout)
    {
      if (client == null) throw new ArgumentNullException("netClient");
      if (sourcesStorage == null) throw new ArgumentNullException("mediaSourcesStorage");
      if (mgsr == null) throw new ArgumentNullException("textMessagersProvider");
      if (bm == null) throw new ArgumentNullException("bytesMemoryManager");
      if (antiFlooder == null) throw new ArgumentNullException("antiFlooder");

      _netClient = client;
      _mediaSourcesStorage = sourcesStorage;
      _videoArchive = videoArchive;
      _textMessagersProvider = mgsr;
      _bytesMemoryManager = bm;
      _antiFlooder = antiFlooder;
      _rtspTransmisionTimeout = RtspTransmisionTimeout;
      _authorizer = authorizer;
      _config = rtspServerConfigProvider;
    }

    public IArchiveSessionState NetClient { get { return _netClient; } }

    public IArchiveEpisodeStore MediaSourcesStorage { get { return _mediaSourcesStorage; } }

    public IVideoArchive VideoArchive { get { return _videoArchive; } }

    public ISessionFactory TextMessagersProvider { get { return _textMessagersProvider; } }

    public BufferAllocator BytesMemoryManager { get { return _bytesMemoryManager; } }

    public DiagnosticsScope AntiFlooder { get { return _antiFlooder; } }

    public int RtspTransmisionTimeout { get { return _rtspTransmisionTimeout; } }

    public RtspAuthorizer Authorizer { get { return _authorizer; } }

    public IStreamRegistry Config { get { return _config; } }
  }
}
