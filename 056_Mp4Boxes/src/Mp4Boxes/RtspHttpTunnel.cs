/*
 * Carries RTSP over HTTP using two TCP connections that share a random x-sessioncookie. TryConnect
 * opens a GET connection, handles one 401 retry with Basic or Digest credentials, and then, unless
 * per-request POST is enabled, opens a POST connection. SendCommand writes Base64-encoded RTSP
 * requests to that POST connection or to a fresh POST per request. Responses and video are always
 * read from the GET connection. CreateStream is the single point where sockets become streams, so
 * a subclass can wrap them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using Basic.Protocols.RtspRtp.Rtsp;

namespace Mp4Boxes
{
  public class RtspHttpTunnel :RtspConnectionBase 
  {
    /// <summary>
    /// Control is the GET connection, which receives every response. Data is the long-lived POST
    /// connection, which is used only when UsePerRequestPost is false.
    /// </summary>
    protected Stream ControlStream;
    protected Stream DataStream;
    protected TcpClient ControlClient;
    protected TcpClient DataClient;
    /// <summary>
    /// The prefix is completed with "1" in the GET request line. It is also used as the key for
    /// finding the status code in responses.
    /// </summary>
    protected string HttpVersion = "HTTP/1.";

    public RtspHttpTunnel(RtspConnectionSettings settings)
      : base(settings)
    {
      this.CurrentSession.UseHttpTunnel = true;
    }

    public override Stream GetVideoStream() => this.ControlStream;

    public override Stream GetMetadataStream() => this.ControlStream;

    /// <summary>
    /// In per-request POST mode no persistent data connection exists, so the control stream is
    /// returned instead.
    /// </summary>
    public override Stream GetAudioStream() => !this.CurrentSession.UsePerRequestPost ? this.DataStream : this.ControlStream;

    protected override string GetHostAndPath() => this.Host + this.Path;

    protected override string GetProtocolName() => "HTTP";

    /// <summary>
    /// Runs the base RTSP teardown first, then closes both sockets. Send and receive timeouts are
    /// set to 1 ms so closing does not wait long. A failure on either socket is logged and makes
    /// the result false, but the other socket is still closed.
    /// </summary>
    public override bool Teardown()
    {
      bool flag1 = base.Teardown();
      try
      {
        if (this.ControlClient != null)
        {
          this.ControlClient.SendTimeout = 1;
          this.ControlClient.ReceiveTimeout = 1;
          this.ControlStream?.Dispose();
          this.ControlClient.Close();
          this.ControlClient = (TcpClient) null;
        }
      }
      catch (Exception ex)
      {
        LogHelper.LogException(ex, "Error while closing RTSP HTTP-GET Client");
        flag1 = false;
      }
      try
      {
        if (this.DataClient != null)
        {
          this.DataClient.SendTimeout = 1;
          this.DataClient.ReceiveTimeout = 1;
          this.DataStream?.Dispose();
          this.DataClient.Close();
          this.DataClient = (TcpClient) null;
        }
      }
      catch (Exception ex)
      {
        LogHelper.LogException(ex, "Error while closing RTSP HTTP-POST Client");
        flag1 = false;
      }
      return flag1;
    }

    /// <summary>
    /// Builds the headers of an HTTP POST that opens the tunnel's sending side, ending with the
    /// blank line; no body is included. For Digest the hash uses method "POST", and with qop the
    /// shared NonceCount is incremented on each call, so repeated posts send increasing nc values.
    /// </summary>
    public static string BuildTunnelPostRequest(
      Basic.Protocols.RtspRtp.Rtsp.AuthenticationType atype,
      RtspSession settings,
      int contentLength = 0)
    {
      string userName = settings.UserName;
      string userPass = settings.Password;
      // A length of 0 means a long-lived tunnel, so a large length of 32767 is announced instead.
      if (contentLength == 0)
        contentLength = (int) short.MaxValue;
      string empty = string.Empty;
      if (atype == AuthenticationType.Basic)
        empty = "Basic " + AuthHeaderBuilder.BuildBasic(userName, userPass);
      else if (atype == AuthenticationType.DigestNoneQop)
        empty = "Digest " + AuthHeaderBuilder.BuildDigest(userName, userPass, settings.DigestAuthenticator.Realm, settings.DigestAuthenticator.Nonce, "POST", settings.DigestAuthenticator.UserName, "");
      else if (atype == AuthenticationType.DigestAuthQop)
        empty = "Digest " + AuthHeaderBuilder.BuildDigestWithQop(userName, userPass, settings.DigestAuthenticator.Realm, settings.DigestAuthenticator.Nonce, ++settings.DigestAuthenticator.NonceCount, settings.DigestAuthenticator.CNonce, settings.DigestAuthenticator.Qop, "POST", settings.DigestAuthenticator.UserName, "");
      string str = "POST " + settings.RequestPath + " HTTP/1.1\r\nContent-Type: application/x-rtsp-tunnelled\r\nx-sessioncookie: " + settings.SessionCookie + "\r\n" + string.Format("Content-Length: {0}\r\n", (object) contentLength) + "User-Agent: " + settings.UserAgent + "\r\nHost: " + settings.Host + "\r\nConnection: Keep-Alive\r\nPragma: no-cache\r\nCache-Control: no-cache\r\n";
      if (atype != AuthenticationType.None)
        str = str + "Authorization: " + empty + "\r\n";
      return str + "\r\n";
    }

    protected override bool InitializeTransport() => this.TryConnect(string.Empty);

    protected override bool SendCommand(string cmdRequest, RtspCommandType IDtype)
    {
      try
      {
        // The initial GET (Init1) goes on the control stream. Every other command goes either
        // through a new POST connection or through the open data stream, depending on
        // UsePerRequestPost. Exceptions become false.
        return IDtype == RtspCommandType.Init1 ? RtspConnectionBase.TrySendData(this.ControlStream, cmdRequest, IDtype) : (this.CurrentSession.UsePerRequestPost ? this.SendViaPostRequest(cmdRequest, IDtype) : RtspConnectionBase.TrySendData(this.DataStream, cmdRequest, IDtype));
      }
      catch (Exception ex)
      {
        LogHelper.LogException(ex, "Error when sending data to the camera when establishing a connection.");
        return false;
      }
    }

    protected override string ReceiveResponse(int timeoutMs, RtspCommandType IDtype)
    {
      try
      {
        // Responses to commands sent by POST still arrive on the GET connection, so the control
        // stream is read for every command type.
        return RtspConnectionBase.ReadResponse(this.ControlStream, this.HeaderTerminator, timeoutMs, IDtype, false);
      }
      catch (Exception ex)
      {
        LogHelper.LogException(ex, "Error reading data from the Camera via the RTSP protocol when establishing a connection.");
        return (string) null;
      }
    }

    /// <summary>
    /// Each RTSP request text from the base class is Base64-encoded before being sent through the
    /// tunnel.
    /// </summary>
    protected override string BuildOptionsRequest() => Base64Helper.Encode(base.BuildOptionsRequest());

    protected override string BuildDescribeRequest() => Base64Helper.Encode(base.BuildDescribeRequest());

    protected override string BuildSetupVideoRequest() => Base64Helper.Encode(base.BuildSetupVideoRequest());

    protected override string BuildSetupAudioRequest() => Base64Helper.Encode(base.BuildSetupAudioRequest());

    protected override string BuildSetupMetadataRequest() => Base64Helper.Encode(base.BuildSetupMetadataRequest());

    protected override string BuildPlayRequest() => Base64Helper.Encode(base.BuildPlayRequest());

    protected override string BuildTeardownRequest() => Base64Helper.Encode(base.BuildTeardownRequest());

    /// <summary>
    /// Opens the tunnel; authenticationHeaderString is empty on the first call. On a 401 the method
    /// calls itself once with a built Authorization value, which repeats the whole setup with new
    /// sockets and a new cookie.
    /// </summary>
    protected virtual bool TryConnect(string authenticationHeaderString)
    {
      try
      {
        // A new cookie for each attempt ties the GET and POST connections of this attempt together
        // on the server.
        this.CurrentSession.SessionCookie = RandomHelper.NextInt().ToString((IFormatProvider) CultureInfo.InvariantCulture);
        // Leftover sockets from a previous attempt or a 401 retry are released before new ones are
        // created.
        this.ControlClient?.Close();
        this.ControlStream?.Dispose();
        this.DataClient?.Close();
        this.DataStream?.Dispose();
        this.ControlClient = TcpClientFactory.Create(this.DisableSessionKeepAlive, this.IsSessionTimeoutEnabled);
        this.DataClient = TcpClientFactory.Create(this.DisableSessionKeepAlive, this.IsSessionTimeoutEnabled);
        this.ControlClient.Connect(this.Host, this.Port);
        this.ControlStream = this.CreateStream(this.ControlClient);
        string commandHeader = "GET " + this.Path + " " + this.HttpVersion + "1\r\nx-sessioncookie: " + this.CurrentSession.SessionCookie + "\r\nUser-Agent: " + this.CurrentSession.UserAgent + "\r\nHost: " + this.Host + "\r\nConnection: Keep-Alive\r\nAccept: application/x-rtsp-tunnelled\r\nPragma: no-cache\r\nCache-Control: no-cache\r\n" + (string.IsNullOrEmpty(authenticationHeaderString) ? string.Empty : "Authorization: " + authenticationHeaderString + "\r\n") + "\r\n";
        if (!this.SendCommand(commandHeader, RtspCommandType.Init1))
        {
          LogHelper.LogWarning("Failure when sending the GET request to the camera.");
          return false;
        }
        string response;
        if ((response = this.ReceiveResponse(this.ResponseTimeoutMs, RtspCommandType.Init1)) == null)
        {
          LogHelper.LogWarning("Error reading a response to a get request.");
          return false;
        }
        string str = TextParsingHelper.ExtractLineValue(response, this.HttpVersion, new char[1]
        {
          ' '
        }, new char[1]{ ' ' });
        // A 401 received when credentials were already sent ends the attempt, which stops endless
        // retries. Otherwise the auth type is detected from the response, and for Digest the realm
        // and nonce are taken from it. If Convert.ToInt32 cannot read the status, the exception is
        // caught below and the method returns false.
        if (str != "" && Convert.ToInt32(str) == 401)
        {
          if (!string.IsNullOrEmpty(authenticationHeaderString))
          {
            LogHelper.LogWarning("The camera rejected the credentials.");
            return false;
          }
          this.AuthenticationMode = RtspConnectionBase.DetectAuthenticationType(response, this.AuthenticationMode);
          AuthenticationType authType = this.AuthenticationMode;
          if (AuthenticationTypeExtensions.IsDigestAuthentication(authType))
            this.CurrentSession.DigestAuthenticator = new DigestAuthenticator2(response, this.Path);
          if (this.AuthenticationMode == AuthenticationType.Basic)
          {
            authenticationHeaderString = "Basic " + AuthHeaderBuilder.BuildBasic(this.Username, this.Password);
          }
          else
          {
            if (this.AuthenticationMode == AuthenticationType.DigestNoneQop)
              authenticationHeaderString = "Digest " + AuthHeaderBuilder.BuildDigest(this.Username, this.Password, this.CurrentSession.DigestAuthenticator.Realm, this.CurrentSession.DigestAuthenticator.Nonce, "GET", this.CurrentSession.DigestAuthenticator.UserName, "");
            else if (this.AuthenticationMode == AuthenticationType.DigestAuthQop)
              authenticationHeaderString = "Digest " + AuthHeaderBuilder.BuildDigestWithQop(this.Username, this.Password, this.CurrentSession.DigestAuthenticator.Realm, this.CurrentSession.DigestAuthenticator.Nonce, ++this.CurrentSession.DigestAuthenticator.NonceCount, this.CurrentSession.DigestAuthenticator.CNonce, this.CurrentSession.DigestAuthenticator.Qop, "GET", this.CurrentSession.DigestAuthenticator.UserName, "");
          }
          // If the detected mode is neither Basic nor one of the two Digest variants, no header is
          // built and the connection fails instead of retrying.
          return !string.IsNullOrEmpty(authenticationHeaderString) && this.TryConnect(authenticationHeaderString);
        }
        // Only a 200 lets setup continue; an empty or missing status is treated as invalid.
        if (str == string.Empty || Convert.ToInt32(str) != 200)
        {
          this.LogInvalidResponse();
          return false;
        }
        if (!this.CurrentSession.UsePerRequestPost)
        {
          // The POST is built after authentication, so it carries the same credentials mode. Its
          // default Content-Length is 32767, which keeps one connection open for all later
          // commands.
          string cmdReq = RtspHttpTunnel.BuildTunnelPostRequest(this.AuthenticationMode, this.CurrentSession);
          this.DataClient.Connect(this.Host, this.Port);
          this.DataStream = this.CreateStream(this.DataClient);
          if (!this.SendCommand(cmdReq, RtspCommandType.Init2))
          {
            LogHelper.LogWarning("Error while initializing RTSP over HTTP session. Failed POST request.");
            return false;
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        LogHelper.LogException(ex, "Could not establish connection to camera.");
        return false;
      }
    }

    /// <summary>
    /// Returns the raw network stream; subclasses can override this to wrap it.
    /// </summary>
    protected virtual Stream CreateStream(TcpClient tcpClient) => (Stream) tcpClient.GetStream();

    /// <summary>
    /// Sends one command on its own short-lived connection. The headers come first, with
    /// Content-Length set to the UTF-8 byte count of the message, then the message itself. The HTTP
    /// reply on that same connection is read with a fixed 200 ms timeout and must be 200. The
    /// connection is disposed when the method returns.
    /// </summary>
    private bool SendViaPostRequest(string message, RtspCommandType IDtype)
    {
      using (TcpClient tcpClient = TcpClientFactory.Create(this.DisableSessionKeepAlive, this.IsSessionTimeoutEnabled))
      {
        tcpClient.Connect(this.Host, this.Port);
        Stream stream = this.CreateStream(tcpClient);
        string cmdReq = RtspHttpTunnel.BuildTunnelPostRequest(this.AuthenticationMode, this.CurrentSession, System.Text.Encoding.UTF8.GetBytes(message).Length);
        if (!RtspConnectionBase.TrySendData(stream, cmdReq, RtspCommandType.None))
        {
          LogHelper.LogWarning("Failure when sending a POST request to the camera.");
          return false;
        }
        if (!RtspConnectionBase.TrySendData(stream, message, IDtype))
        {
          LogHelper.LogWarning("Failure when sending a POST request to the camera.");
          return false;
        }
        string response;
        if ((response = RtspConnectionBase.ReadResponse(stream, this.HeaderTerminator, 200, IDtype, false)) == null)
        {
          LogHelper.LogWarning("Error reading a response to a post request.");
          return false;
        }
        string str = TextParsingHelper.ExtractLineValue(response, this.HttpVersion, new char[1]
        {
          ' '
        }, new char[1]{ ' ' });
        if (str == string.Empty || Convert.ToInt32(str) != 200)
        {
          this.LogInvalidResponse();
          return false;
        }
      }
      return true;
    }
  }
}
