extern alias a010;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using AppServices;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Network;
using Gardalor.NetworkServer;
using Xunit;

namespace Tests.NetworkServer
{
    [Serializable] public class EchoRequest { public string Text { get; set; } }
    [Serializable] public class LicensedRequest { }
    [Serializable] public class SignedRequest { public AuthInfo AuthInfo { get; set; } }
    [Serializable] public class UnregisteredRequest { }

    [RequestProcessorRegInfo(NeedAuth = false, NeedLicense = false)]
    class EchoRequestProcessor : SingleObjectRequestProcessor<EchoRequest, string>
    {
        protected override Exception _ValidateRequestSafe(EchoRequest request) => request.Text == null ? new ArgumentException("no text") : null;
        protected override string ProcessAndGetResult(EchoRequest request) => request.Text + " from " + ClientData.ClientIp;
    }

    [RequestProcessorRegInfo(NeedAuth = false, NeedLicense = true)]
    class LicensedRequestProcessor : RequestProcessor<LicensedRequest>
    {
        protected override void ProcessRequestInternal(LicensedRequest request) { }
    }

    [RequestProcessorRegInfo(NeedAuth = true, NeedLicense = false)]
    class SignedRequestProcessor : RequestProcessor<SignedRequest>
    {
        protected override void ProcessRequestInternal(SignedRequest request) { }
    }

    class Signer : Gardalor.Config.IAuthorizator
    {
        public Gardalor.Config.User TryGetAuthenticatedUser(AuthInfo authInfo) =>
            authInfo.UserName == "root" && authInfo.Password == "pw" ? new Gardalor.Config.User { Name = "root" } : null;
        public bool AuthenticateSuperUser(AuthInfo authInfo) => false;
        public bool CanConfigure(AuthInfo authInfo) => false;
        public bool CanConfigure(Gardalor.Config.User user) => false;
        public bool IsGrantedRtForUser(Gardalor.Config.User user, Guid channelId) => false;
        public bool IsGrantedRtForUser(AuthInfo authInfo, Guid channelId) => false;
        public bool IsGrantedArchiveForUser(Gardalor.Config.User user, Guid channelId) => false;
        public bool IsGrantedArchiveForUser(AuthInfo authInfo, Guid channelId) => false;
    }

    // The licence reader is the current host's, which is process-wide.
    [Collection("Licensing")]
    public class RequestServerTests
    {
        private static List<object> Ask(Stream stream, object request)
        {
            RequestFraming.WriteObject(stream, request);
            var answers = new List<object>();
            object answer;
            while (RequestFraming.TryReadObject(stream, out answer))
                answers.Add(answer);
            return answers;
        }

        private static string Http(int port, string path)
        {
            using (var client = new TcpClient("127.0.0.1", port))
            {
                client.ReceiveTimeout = 10000;
                var request = System.Text.Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
                client.GetStream().Write(request, 0, request.Length);
                return new StreamReader(client.GetStream()).ReadToEnd();
            }
        }

        [Fact]
        public void ARequestOnTheTcpPortReachesItsRegisteredProcessorAfterItsChecks()
        {
            var ports = new Ports();
            var service = new NetworkServerService(new Signer(), new Resolver(), ports, null);
            service.SetRequestProcessorsFactory(new Factory());
            service.Start(new ServerStartOptions(Guid.NewGuid()));
            try
            {
                using (var client = new TcpClient("127.0.0.1", ports.Client))
                {
                    client.ReceiveTimeout = 10000;
                    var stream = client.GetStream();
                    Assert.Equal(new object[] { "hi from 127.0.0.1" }, Ask(stream, new EchoRequest { Text = "hi" }));
                    Assert.Equal("no text", Assert.IsType<ArgumentException>(Assert.Single(Ask(stream, new EchoRequest()))).Message);
                    // no licence read (no key): a request whose registration needs one is refused before its processor
                    Assert.Equal("License error", Assert.IsType<GardalorException>(Assert.Single(Ask(stream, new LicensedRequest()))).Message);
                    Assert.Equal("Incorrect login or password", ((Exception)Assert.Single(Ask(stream, new SignedRequest { AuthInfo = new AuthInfo { UserName = "root", Password = "no" } }))).Message);
                    Assert.Empty(Ask(stream, new SignedRequest { AuthInfo = new AuthInfo { UserName = "root", Password = "pw" } }));
                    Assert.StartsWith("Unknown request", ((Exception)Assert.Single(Ask(stream, new UnregisteredRequest()))).Message);
                }
                // an HTTP request on the same port goes to the HTTP processor its path names
                Assert.Contains("<allow-access-from domain=\"*\" />", Http(ports.Client, "/crossdomain.xml"));
                Assert.StartsWith("HTTP/1.1 404", Http(ports.Client, "/nothing"));
            }
            finally
            {
                service.Stop();
            }
        }

        /// <summary>
        /// The running server's TCP request port answers a request of the binary client protocol from the
        /// processor 010 registered for it (the config's revision: no sign-in nor licence needed).
        /// </summary>
        [Fact]
        public void TheRunningServersRequestPortAnswersFromARegisteredProcessor()
        {
            using (var server = new RunningServer())
            {
                Assert.Equal(server.ServerPort, server.RequestPort);   // the server's client port, the one 043/050 call
                var answers = server.Ask(new a010::Gardalor.ConfigProviding.GetSingleServerCommonConfigInfoRequest());
                var configInfo = Assert.IsType<a010::Gardalor.ConfigProviding.CommonConfigInfo>(Assert.Single(answers));
                Assert.Equal(new Guid("32b0e559-606f-4179-bec1-5ed425900d81"), (Guid)configInfo.RevId);   // the shipped config's revision
                Assert.Equal(Guid.Empty, (Guid)configInfo.PrevRevId);
                // an HTTP request on the same port is dispatched to 010's registered server-info processor (today the
                // server cannot build it: 500 "No service is registered for AppServices.IServerCore")
                var serverInfo = server.Http("/serverinfo");
                Assert.StartsWith("HTTP/1.1 ", serverInfo);
                Assert.DoesNotContain("Unknown request", serverInfo);
                // the web API (Kestrel, its own port): the client connection's route (/webapi/ws, 055's controller) takes the upgrade
                using (var tcp = new TcpClient("127.0.0.1", server.WebApiPort))
                {
                    tcp.ReceiveTimeout = 10000;
                    var upgrade = Encoding.ASCII.GetBytes("GET /webapi/ws HTTP/1.1\r\nHost: 127.0.0.1\r\nConnection: Upgrade\r\nUpgrade: websocket\r\n" +
                        "Sec-WebSocket-Version: 13\r\nSec-WebSocket-Key: dGhlIHNhbXBsZSBub25jZQ==\r\n\r\n");
                    tcp.GetStream().Write(upgrade, 0, upgrade.Length);
                    Assert.StartsWith("HTTP/1.1 101", new StreamReader(tcp.GetStream()).ReadLine());
                }
            }
        }
    }
}
