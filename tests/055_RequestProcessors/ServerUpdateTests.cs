extern alias rp055;

using System;
using System.Collections.Specialized;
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
        /// Area 8, install and update_server. The running server (-instance 189) answers the install of an update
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
    }
}
