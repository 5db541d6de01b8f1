extern alias sa001;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using BotServices;
using Xunit;

namespace Tests.SmartAssistantHandlers
{
    /// <summary>
    /// The built server (045 exe copied to a temp folder, -instance 44) with 001's module; its config turns the bot on and
    /// its bot URL setting (file BotUrl beside the program) names the bot service stand-in.
    /// </summary>
    public class RunningServerBotTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);
        private static readonly Guid ShippedServerId = new Guid("6f0b7c2e-3a1d-4c5e-9b8a-0d2f4e6a8c10");

        [Fact]
        public void TheRunningServerOpensTheBotSessionWithItsHeadersAndAnswersTheBotsRequest()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Gardalor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var built = Path.Combine(root, "045_AppClient", "bin", "Debug", "net48");
            var app = Path.Combine(Path.GetTempPath(), "gardalor-bot-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                var relative = file.Substring(built.Length + 1);
                if (relative.StartsWith("Logs") || relative.StartsWith("Data") || (relative.StartsWith("Config") && !relative.EndsWith("SingleServerConfig.xml"))
                    || new[] { "InitCounter", "port", "InstanceName", "NetworkServerInitProblems" }.Contains(relative))
                    continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(app, relative)));
                File.Copy(file, Path.Combine(app, relative));
            }
            var token = Guid.NewGuid();
            var config = Path.Combine(app, "Config", "SingleServerConfig.xml");
            File.WriteAllText(config, File.ReadAllText(config).Replace("</Config>", "<BotServiceSettings><SystemToken>" + token + "</SystemToken><CompanyAccount>"
                + "<UserName>company</UserName><PasswordHash>hash1</PasswordHash></CompanyAccount></BotServiceSettings></Config>"));
            var log = new StringBuilder();
            using (var services = new BotServicesStandIn())
            {
                services.AddAccount("company", "hash1");
                File.WriteAllText(Path.Combine(app, "BotUrl"), services.BaseUrl);
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "045_AppClient.exe") + "\" -instance 44")
                {
                    UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = app
                };
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                var server = Process.Start(info);
                server.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
                server.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
                server.BeginOutputReadLine();
                server.BeginErrorReadLine();
                try
                {
                    // Job 1: the config the server applies at start opens the session with its id, the system token and the account.
                    var client = services.WaitForClient(BotServicesStandIn.BotHub, Wait);
                    Assert.True(client != null, log.ToString());
                    Assert.Equal(ShippedServerId.ToString(), client.Query["ServerId"]);
                    Assert.Equal(token.ToString(), client.Query["SystemToken"]);
                    Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("company:hash1")), client.Headers["authorization"]);
                    var update = services.WaitForCall(BotServicesStandIn.BotHub, "UpdateConfig", Wait);
                    Assert.True(update != null, log.ToString());
                    Assert.Equal(ShippedServerId, (Guid)update.Arguments[0]["Config"]["Servers"][0]["Id"]);

                    // Job 2: a request of the bot goes through the server and is answered with its state.
                    var requestId = Guid.NewGuid();
                    Assert.Equal(1, services.SendRequest(BotServicesStandIn.BotHub, new { RequestId = requestId, Type = "GetServerInfo", Parameters = new { } }));
                    var answer = services.WaitForCall(BotServicesStandIn.BotHub, "PostServerInfo", Wait);
                    Assert.True(answer != null, log.ToString());
                    Assert.Equal(requestId, (Guid)answer.Arguments[0]["RequestId"]);
                    Assert.Equal(ShippedServerId, (Guid)answer.Arguments[0]["ServerId"]);
                    Assert.Equal("LicenseError", (string)answer.Arguments[0]["ServerInfo"]["ServerState"]);
                    Assert.Equal(0, (int)answer.Arguments[0]["ChannelsInfo"]["TotalChannelsCount"]);

                    // Job 8: the diagnostic request on the server's request port is answered from its config.
                    var port = int.Parse(File.ReadAllText(Path.Combine(app, "Config", "netports")).Split(' ')[0]);
                    using (var tcp = new System.Net.Sockets.TcpClient("127.0.0.1", port))
                    {
                        tcp.ReceiveTimeout = 20000;
                        Gardalor.Network.RequestFraming.WriteObject(tcp.GetStream(),
                            new sa001::MessengerBotIntegration.SmartAssistant.RequestProcessors.ServerDiagnosticInfoRequest(new Gardalor.ClientServer.ServerUrls("http://127.0.0.1:" + port)));
                        Assert.True(Gardalor.Network.RequestFraming.TryReadObject(tcp.GetStream(), out var diagnostic), log.ToString());
                        Assert.Equal(ShippedServerId, Assert.IsType<sa001::Gardalor.MessengerBotIntegration.DataTransferObject.ServerInfoResponse>(diagnostic).ServerId);
                    }
                }
                finally
                {
                    server.StandardInput.WriteLine();
                    if (!server.WaitForExit(30000))
                        server.Kill();
                    try { Directory.Delete(app, true); } catch (IOException) { }
                }
            }
        }
    }
}
