extern alias a010;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
            }
            finally
            {
                service.Stop();
            }
        }

        /// <summary>
        /// The built server (045_AppClient.exe, copied with its folder to a temp folder) started under Mono:
        /// its TCP request port (first number of Config/netports) answers a request of the binary client
        /// protocol from the processor 010 registered for it (the config's revision: no sign-in nor licence needed).
        /// </summary>
        [Fact]
        public void TheRunningServersRequestPortAnswersFromARegisteredProcessor()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !File.Exists(Path.Combine(root, "Gardalor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var built = Path.Combine(root, "045_AppClient", "bin", "Debug", "net48");
            var app = Path.Combine(Path.GetTempPath(), "gardalor-server-" + Guid.NewGuid().ToString("N"));
            var runState = new[] { "InitCounter", "NetworkServerInitProblems", "port", "InstanceName" };
            foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                var relative = file.Substring(built.Length + 1);
                if (runState.Contains(relative) || relative.StartsWith("Logs") || (relative.StartsWith("Config") && !relative.EndsWith("SingleServerConfig.xml")))
                    continue;
                var target = Path.Combine(app, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            var output = new StringBuilder();
            // a numbered instance: the instance guard lets it run beside other servers (other test runs)
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "045_AppClient.exe") + "\" -instance 15")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = app
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var server = Process.Start(info);
            server.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            server.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            Func<string> log = () => { lock (output) return output.ToString(); };
            try
            {
                var portsFile = Path.Combine(app, "Config", "netports");
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline && !log().Contains("Startup: Ready") && !server.HasExited)
                    Thread.Sleep(200);
                Assert.True(File.Exists(portsFile), log());
                var requestPort = int.Parse(File.ReadAllText(portsFile).Split(' ')[0]);
                using (var client = new TcpClient("127.0.0.1", requestPort))
                {
                    client.ReceiveTimeout = 20000;
                    var answers = Ask(client.GetStream(), new a010::Gardalor.ConfigProviding.GetSingleServerCommonConfigInfoRequest());
                    var configInfo = Assert.IsType<a010::Gardalor.ConfigProviding.CommonConfigInfo>(Assert.Single(answers));
                    Assert.Equal(new Guid("32b0e559-606f-4179-bec1-5ed425900d81"), (Guid)configInfo.RevId);   // the shipped config's revision
                    Assert.Equal(Guid.Empty, (Guid)configInfo.PrevRevId);
                }
                server.StandardInput.WriteLine();
                Assert.True(server.WaitForExit(30000), log());
            }
            finally
            {
                if (!server.HasExited)
                {
                    server.Kill();
                    server.WaitForExit(10000);
                }
                try { Directory.Delete(app, true); } catch (IOException) { }
            }
        }
    }
}
