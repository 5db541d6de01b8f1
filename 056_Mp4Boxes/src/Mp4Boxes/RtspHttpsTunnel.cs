/*
 * Runs the HTTP tunnel over TLS. Each socket stream is wrapped in an SslStream that authenticates
 * as a client against Host, so both the GET and POST connections are encrypted.
 */
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace Mp4Boxes
{
  internal class RtspHttpsTunnel :RtspHttpTunnel
  {
    public RtspHttpsTunnel(RtspConnectionSettings settings)
      : base(settings)
    {
    }

    protected override string GetProtocolName() => "HTTPS";

    protected override Stream CreateStream(TcpClient tcpClient)
    {
      SslStream sslStream = new SslStream((Stream) tcpClient.GetStream(), true);
      sslStream.AuthenticateAsClient(this.Host);
      return (Stream) sslStream;
    }
  }
}
