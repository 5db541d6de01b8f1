extern alias rp055;

using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.RequestProcessors
{
    [Collection("Licensing")]
    public class ServerUpdateTests
    {
        private const string Groups = "<UserGroups><UserGroup><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></UserGroup></UserGroups>";
        private const string Users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></Group><PassHash>pw</PassHash></User></Users>";

        /// <summary>The install with its validation passed (the updater is a Windows program: a Linux server refuses it).</summary>
        private class InstallPastTheEditionCheck : rp.InstallUpdateRequestProcessor
        {
            public InstallPastTheEditionCheck() : base(new sc.RequestContext(), new sc.EventLogger(), null, null) { }
            protected override Exception _ValidateRequestSafe(sc.InstallUpdateRequest request) => null;
        }

        /// <summary>
        /// Install and update_server. The running server (-instance 189) answers the install of an update
        /// package (no licence needed) with its edition check (this Linux server has no updater), and refuses
        /// update_server behind the licence. In process, past those checks: a plain test package sent in two chunks
        /// is saved, the program folder backed up, the package unpacked (its "updater" is a text file: it does not
        /// start, so the install answers nothing more and stops nothing); update_server downloads the named file from
        /// the update source into the server's UpdateFiles and ends the server for the updater.
        /// </summary>
        [Fact]
        public void TheServerTakesAnUpdatePackageInChunksAndDownloadsAnUpdateFile()
        {
            var op = new Gardalor.AuthInfo { UserName = "op", Password = "pw" };
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users).Replace("<UserGroups />", Groups), 189))
            {
                var refused = (Exception)Assert.Single(server.Ask(new sc.InstallUpdateRequest { AuthInfo = op, IsFirstPacket = true, IsLastPacket = true, Bytes = new byte[1] }));
                Assert.Equal("The update version is not supported.", refused.Message);
                Assert.Contains("License error", server.Http("/update_server?login=op&password=pw&filename=u.zip&serverIp=127.0.0.1&serverPort=1"));
            }

            var root = Path.Combine(Path.GetTempPath(), "h055-update-" + Guid.NewGuid().ToString("N"));
            var programDirectory = sc.AnalyticsFeatureSwitch.ProgramDirectory;
            var dataDirectory = AppServices.ServerPaths.DataDirectory;
            var updateAction = sc.ProcessControl.UpdateAction;
            try
            {
                Directory.CreateDirectory(Path.Combine(root, "package", "New"));
                File.WriteAllText(Path.Combine(root, "package", "New", "readme.txt"), "plain test package");
                File.WriteAllText(Path.Combine(root, "package", AppServices.UpdaterConstants.mCDeILqfZD + ".exe"), "not a program");
                System.IO.Compression.ZipFile.CreateFromDirectory(Path.Combine(root, "package"), Path.Combine(root, "u.zip"));
                var package = File.ReadAllBytes(Path.Combine(root, "u.zip"));
                Directory.CreateDirectory(Path.Combine(root, "program"));
                File.WriteAllText(Path.Combine(root, "program", "server.txt"), "running version");
                sc.AnalyticsFeatureSwitch.ProgramDirectory = Path.Combine(root, "program");

                var half = package.Length / 2;
                var sent = new System.Collections.Generic.List<object>();
                Assert.Null(new InstallPastTheEditionCheck().Execute(new sc.InstallUpdateRequest { IsFirstPacket = true, Bytes = package.Take(half).ToArray() }, sent.Add));
                Assert.IsType<sc.ServerTransferComplete>(Assert.Single(sent));
                sent.Clear();
                Assert.Null(new InstallPastTheEditionCheck().Execute(new sc.InstallUpdateRequest { BytesOffset = half, Bytes = package.Skip(half).ToArray(), IsLastPacket = true }, sent.Add));
                Assert.Empty(sent);
                var updateFolder = Path.Combine(Path.GetTempPath(), AppServices.UpdaterConstants.mCDeILqfZD);
                Assert.Equal(package, File.ReadAllBytes(Path.Combine(updateFolder, AppServices.UpdaterConstants.mCDeILqfZD + ".zip")));
                Assert.Equal("running version", File.ReadAllText(Path.Combine(updateFolder, "Backup", "server.txt")));
                Assert.Equal("plain test package", File.ReadAllText(Path.Combine(updateFolder, "New", "readme.txt")));

                // update_server: the file from the update source (a loopback listener), then the server ends for the updater.
                AppServices.ServerPaths.DataDirectory = Path.Combine(root, "data");
                int? exitCode = null;
                sc.ProcessControl.UpdateAction = code => exitCode = code;
                var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                free.Start();
                var port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                using (var source = new HttpListener())
                {
                    source.Prefixes.Add("http://127.0.0.1:" + port + "/");
                    source.Start();
                    var served = source.GetContextAsync().ContinueWith(t => { t.Result.Response.OutputStream.Write(package, 0, package.Length); t.Result.Response.Close(); return t.Result.Request.Url.PathAndQuery; });
                    var processor = new rp.UpdateServerRequestProcessor(new sc.RequestContext());
                    var request = new sc.ServerRequestInfo("GET", new Uri("http://127.0.0.1:8080/update_server?filename=u.zip&serverIp=127.0.0.1&serverPort=" + port), new NameValueCollection(),
                        new MemoryStream(), new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000));
                    var response = new sc.ResponseWrapper(new MemoryStream());
                    processor.Attach(request, response, new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), new Gardalor.Config.User { Name = "op" }, op);
                    processor.Run();
                    Assert.Equal(200, response.StatusCode);
                    Assert.Equal("/u.zip?login=op", served.Result);
                }
                Assert.Equal(package, File.ReadAllBytes(Path.Combine(root, "data", "UpdateFiles", "u.zip")));
                Assert.Equal(0, exitCode);
            }
            finally
            {
                sc.AnalyticsFeatureSwitch.ProgramDirectory = programDirectory;
                AppServices.ServerPaths.DataDirectory = dataDirectory;
                sc.ProcessControl.UpdateAction = updateAction;
                Directory.Delete(root, true);
                if (Directory.Exists(Path.Combine(Path.GetTempPath(), AppServices.UpdaterConstants.mCDeILqfZD)))
                    Directory.Delete(Path.Combine(Path.GetTempPath(), AppServices.UpdaterConstants.mCDeILqfZD), true);
            }
        }

        /// <summary>
        /// A pushed update package, run and revert on the running server (-instance 203), through 045's ServerUpdater:
        /// the package (its Update.xml for this server's type and its updater) goes into the server's UpdateFiles and is offered
        /// as downloaded; the run starts that updater ("-safeserverupdate"); the revert is refused while no backup is older than
        /// the newest, then starts the older backup's updater ("-serverrevert"). The updater is a Windows program: here a shell
        /// script stands in for it (made executable by the test: a pushed file has no exec bit) and notes its arguments.
        /// </summary>
        [Fact]
        public void ThePushedUpdatePackageIsOfferedRunAndRevertedByTheServersUpdater()
        {
            var op = new Gardalor.AuthInfo { UserName = "op", Password = "pw" };
            var updater = AppServices.UpdaterConstants.mCDeILqfZD + ".exe";
            string app = null;
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users).Replace("<UserGroups />", Groups), 203, a => app = a))
            {
                Assert.True(server.WaitForLog("Channels started"), server.Log);   // the start saves the settings file after Ready: no request reads it meanwhile
                var info = (Gardalor.ServerUpdate.ServerUpdateInfo)Assert.Single(server.Ask(new sc.GetServerUpdateInfoRequest { AuthInfo = op, ProductTypeName = "Server" }));
                Func<string, byte[]> metadata = version => Encoding.UTF8.GetBytes(new Gardalor.ServerUpdate.UpdatePackageMetadata { Version = version, ServerType = info.ServerType }.ToXmlString());
                var script = Encoding.ASCII.GetBytes("#!/bin/sh\necho \"$@\" >> " + Path.Combine(app, "updater-ran") + "\n");
                var push = new sc.PushServerUpdatePacketRequest { AuthInfo = op };
                push.Files.Add(new sc.PushedFile { RelativePath = "Update.xml", Data = metadata("9.9") });
                push.Files.Add(new sc.PushedFile { RelativePath = updater, Data = script });
                Assert.DoesNotContain(server.Ask(push), a => a is Exception);
                info = (Gardalor.ServerUpdate.ServerUpdateInfo)Assert.Single(server.Ask(new sc.GetServerUpdateInfoRequest { AuthInfo = op, ProductTypeName = "Server" }));
                Assert.Equal(Gardalor.ServerUpdate.ServerUpdateStates.NewUpdateDownloaded, info.ServerUpdateState);
                Assert.Equal("9.9", info.DownloadedUpdateVersion);

                Process.Start("chmod", "+x \"" + Path.Combine(app, "UpdateFiles", updater) + "\"").WaitForExit();
                Assert.DoesNotContain(server.Ask(new sc.RunServerUpdateRequest { AuthInfo = op }), a => a is Exception);
                Assert.Equal("-safeserverupdate", File.ReadAllText(Path.Combine(app, "updater-ran")).Trim());

                Assert.Equal("The server was not ready for the start of rollback.", ((Exception)Assert.Single(server.Ask(new sc.RunServerRevertRequest { AuthInfo = op }))).Message);
                foreach (var backup in new[] { "11_a_b_c", "12_a_b_c" })
                {
                    Directory.CreateDirectory(Path.Combine(app, "UpdateBackups", backup));
                    File.WriteAllBytes(Path.Combine(app, "UpdateBackups", backup, "Update.xml"), metadata(backup == "11_a_b_c" ? "8.0" : "8.1"));
                }
                File.Copy(Path.Combine(app, "UpdateFiles", updater), Path.Combine(app, "UpdateBackups", "11_a_b_c", updater));
                Process.Start("chmod", "+x \"" + Path.Combine(app, "UpdateBackups", "11_a_b_c", updater) + "\"").WaitForExit();
                Assert.DoesNotContain(server.Ask(new sc.RunServerRevertRequest { AuthInfo = op }), a => a is Exception);
                Assert.EndsWith("-serverrevert", File.ReadAllText(Path.Combine(app, "updater-ran")).Trim());
            }
        }

        /// <summary>
        /// Ttf7R5hFvvHNAXf3J1.cs on the running server (-instance 204): a client update package in chunks (DownloadUpdate),
        /// the machine's drives, the server's logs as a zip (GetLogs), unblock refused behind the licence, server settings
        /// with too small an archive refused, then valid settings saved (the server restarts with them).
        /// </summary>
        [Fact]
        public void TheServerSendsClientUpdatesDrivesLogsAndTakesItsSettings()
        {
            var op = new Gardalor.AuthInfo { UserName = "op", Password = "pw" };
            var update = new byte[200 * 1024];
            new Random(1).NextBytes(update);
            string app = null;
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users).Replace("<UserGroups />", Groups), 204,
                a => { app = a; Directory.CreateDirectory(Path.Combine(a, "ClientUpdates")); File.WriteAllBytes(Path.Combine(a, "ClientUpdates", "OS_Release_x64.zip"), update); }))
            {
                Assert.True(server.WaitForLog("Channels started"), server.Log);
                var chunks = server.Ask(new sc.DownloadUpdateRequest { UpdateType = new sc.UpdateType { UpdateTargetType = sc.AutoUpdateType.OS, UpdateLevel = sc.AutoUpdateLevels.Release, Is64Bit = true } }).Cast<sc.FileChunk>().ToList();
                Assert.Equal(2, chunks.Count);
                Assert.Equal(update, chunks.SelectMany(c => c.Chunk).ToArray());

                Assert.NotEmpty((System.Collections.Generic.List<sc.ArchiveDriveInfo>)Assert.Single(server.Ask(new sc.DrivesInfoRequest { AuthInfo = op })));
                var logs = server.Ask(new sc.GetLogsRequest { AuthInfo = op }).OfType<sc.GetLogsRequest.Packet>().SelectMany(p => p.Data ?? new byte[0]).ToArray();
                Assert.Equal("PK", Encoding.ASCII.GetString(logs, 0, 2));
                // Once sent, the archive is closed: the server holds no handle on it.
                var handles = Process.Start(new ProcessStartInfo("sh", "-c \"ls -l /proc/$(pgrep -of '" + app + "')/fd\"") { UseShellExecute = false, RedirectStandardOutput = true }).StandardOutput.ReadToEnd();
                Assert.Contains("socket:", handles);
                Assert.DoesNotContain("MacroscopLogs.zip", handles);

                Assert.Contains("License error", ((Exception)Assert.Single(server.Ask(new sc.UnblockServerRequest { AuthInfo = op }))).Message);

                var settings = (Gardalor.Config.ServerSettings)Assert.Single(server.Ask(new sc.ServerSettingsRequest { AuthInfo = op }));
                settings.archiveDrivesList.Add(new Gardalor.Config.ArchiveDriveSettings { DriveName = "/", MaxArchiveSize = 10, MinFreeSpace = 2000 });
                Assert.IsType<sc.ServerRequestErrorException>(Assert.Single(server.Ask(new sc.ApplyServerSettingsRequest { AuthInfo = op, Login = "op", ServerSettings = settings })));
                settings.archiveDrivesList.Clear();
                settings.MulticastAllowed = true;
                server.Ask(new sc.ApplyServerSettingsRequest { AuthInfo = op, Login = "op", ServerSettings = settings });
                Assert.True(server.WaitForLog("Installing a new configuration is complete"), server.Log);
                Assert.Contains("<MulticastAllowed>true</MulticastAllowed>", File.ReadAllText(Path.Combine(app, "Config", "ServerSettings.xml")));
            }
        }
    }
}
