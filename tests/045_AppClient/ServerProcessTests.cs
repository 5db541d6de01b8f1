using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests.VideoServer
{
    public class ServerProcessTests
    {
        /// <summary>
        /// The built server (045_AppClient.exe, copied with its folder and shipped config to a temp
        /// folder, one plug-in in its Plugins folder) starts under Mono: config applied, licence
        /// check without a key puts it into LicenseError, its network server and web API start on
        /// 127.0.0.1 (the web API answers HTTP), the plug-in is loaded, the start steps open the archive and
        /// start the channels; a line on its console stops it with exit code 0.
        /// </summary>
        [Fact]
        public void ServerStartsIntoLicenseErrorServesItsWebApiAndStops()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !File.Exists(Path.Combine(root, "Gardalor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            Assert.NotNull(root);
            var built = Path.Combine(root, "045_AppClient", "bin", "Debug", "net48");
            var app = Path.Combine(Path.GetTempPath(), "gardalor-server-" + Guid.NewGuid().ToString("N"));
            // The build output without what earlier runs left there (start counter, logs, config written at run time).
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
            Directory.CreateDirectory(Path.Combine(app, "Plugins"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "035_AutoZoom.dll"), Path.Combine(app, "Plugins", "035_AutoZoom.dll"));

            // The unnumbered server ends at once while another copy runs (its instance guard counts every 045_AppClient
            // process, numbered ones too): wait until other tests' servers have ended.
            var others = new AppServices.ProcessProvider();
            for (var waited = 0; others.GetProcesses(new AppServices.ProcessQuery("045_AppClient")).Length > 0 && waited < 60000; waited += 500)
                Thread.Sleep(500);

            var output = new StringBuilder();
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "045_AppClient.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = app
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
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline && !log().Contains("%%% End of streaming to obtain external events.") && !server.HasExited)
                    Thread.Sleep(200);
                var text = log();
                Assert.Contains("Startup: Ready", text);
                Assert.Contains("Licence check: no licence found.", text);
                Assert.Contains("Server state: LicenseError", text);
                Assert.Contains("Plug-in registered:", text);
                Assert.Contains("%%% Start client-server. Port 8080.", text);
                Assert.Contains("%%% launched an archive record.", text);      // the start steps: archive, recording, channels
                Assert.Contains("%%% Getting started channels.", text);

                var ports = File.ReadAllText(Path.Combine(app, "Config", "netports")).Split(' ').Select(int.Parse).ToArray();
                var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + ports[1] + "/webapi/none");
                request.Timeout = 10000;
                HttpStatusCode status;
                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                        status = response.StatusCode;
                }
                catch (WebException e) when (e.Response is HttpWebResponse response)
                {
                    status = response.StatusCode;
                }
                Assert.True((int)status >= 200 && (int)status < 600, status.ToString());

                Assert.False(server.HasExited, log());
                server.StandardInput.WriteLine();
                Assert.True(server.WaitForExit(30000), log());
                Assert.True(server.ExitCode == 0, "exit code " + server.ExitCode + "\n" + log());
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
