using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Gardalor.Network;
using Xunit;

namespace Tests.NetworkServer
{
    /// <summary>
    /// The built server (045_AppClient.exe, copied with its folder to a temp folder, its shipped config
    /// edited as the test asks) started under Mono as a numbered instance (the instance guard lets it run
    /// beside another test run's server) on a free client port (or the port given: the one its config names), until it is ready; requests go to its TCP request port (first
    /// number of Config/netports). Dispose stops it with a console line.
    /// </summary>
    sealed class RunningServer : IDisposable
    {
        private readonly Process _server;
        private readonly string _app;
        private readonly StringBuilder _output = new StringBuilder();

        public RunningServer(Func<string, string> editConfig = null, int instance = 46, Action<string> prepareApp = null, int port = 0, string arguments = null)
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !File.Exists(Path.Combine(root, "Gardalor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var built = Path.Combine(root, "045_AppClient", "bin", "Debug", "net48");
            _app = Path.Combine(Path.GetTempPath(), "gardalor-server-" + Guid.NewGuid().ToString("N"));
            var runState = new[] { "InitCounter", "NetworkServerInitProblems", "port", "InstanceName" };
            foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                var relative = file.Substring(built.Length + 1);
                if (runState.Contains(relative) || relative.StartsWith("Logs") || (relative.StartsWith("Config") && !relative.EndsWith("SingleServerConfig.xml")))
                    continue;
                var target = Path.Combine(_app, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            var config = Path.Combine(_app, "Config", "SingleServerConfig.xml");
            if (editConfig != null)
                File.WriteAllText(config, editConfig(File.ReadAllText(config)));
            prepareApp?.Invoke(_app);
            var settings = Path.Combine(_app, "Config", "ServerSettings.xml");
            if (!File.Exists(settings))
            {
                // The default settings open the server's ports through iptables (022's firewall): a test server calls none.
                var defaults = Gardalor.Config.ServerSettings.GetDefaultServerSettings(Environment.ProcessorCount);
                defaults.IsPortOpeningEnable = false;
                using (var stream = File.Create(settings))
                    new System.Xml.Serialization.XmlSerializer(typeof(Gardalor.Config.ServerSettings)).Serialize(stream, defaults);
            }
            var free = new TcpListener(System.Net.IPAddress.Loopback, port);
            free.Start();
            ServerPort = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(_app, "045_AppClient.exe") + "\" -instance " + instance + " -port " + ServerPort + (arguments == null ? "" : " " + arguments))
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = _app
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            _server = Process.Start(info);
            _server.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _server.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();
            var portsFile = Path.Combine(_app, "Config", "netports");
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < deadline && !Log.Contains("Startup: Ready") && !_server.HasExited)
                Thread.Sleep(200);
            Assert.True(File.Exists(portsFile), Log);
            var ports = File.ReadAllText(portsFile).Split(' ');
            RequestPort = int.Parse(ports[0]);
            WebApiPort = int.Parse(ports[1]);
        }

        /// <summary>
        /// A prepareApp step: the plug-in assemblies (files of the tests' folder) and the camera driver kit go into
        /// the server's Plugins folder, and the channels into its shipped config.
        /// </summary>
        public static Action<string> WithPlugins(string[] plugins, params Gardalor.Config.SecChannel[] channels)
        {
            return app =>
            {
                Directory.CreateDirectory(Path.Combine(app, "Plugins"));
                foreach (var plugin in plugins.Concat(new[] { "056_Mp4Boxes.dll" }))
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, plugin), Path.Combine(app, "Plugins", plugin), true);
                var dataDirectory = AppServices.ServerPaths.DataDirectory;
                try
                {
                    AppServices.ServerPaths.DataDirectory = app;
                    var config = new Gardalor.ConfigProviding.SingleServerConfigReader(Path.Combine(app, "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
                    foreach (var channel in channels)
                        config.Config.ChannelsConfig.AddChannel(null, channel);
                    new App.Client.ServerConfigReader().WriteConfig(config);
                }
                finally
                {
                    AppServices.ServerPaths.DataDirectory = dataDirectory;
                }
            };
        }

        /// <summary>Waits until the server's log holds the text (true), or the server ends or the time is up (false).</summary>
        public bool WaitForLog(string text, int seconds = 90)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < deadline && !Log.Contains(text) && !_server.HasExited)
                Thread.Sleep(200);
            return Log.Contains(text);
        }

        /// <summary>The server's client port (its -port option), on which its request server listens.</summary>
        public int ServerPort { get; }

        public int WebApiPort { get; }

        public int RequestPort { get; }

        public string Log { get { lock (_output) return _output.ToString(); } }

        /// <summary>A connection to the request port; refused, the server's log goes with the error.</summary>
        private TcpClient Connect()
        {
            try
            {
                return new TcpClient("127.0.0.1", RequestPort);
            }
            catch (SocketException e)
            {
                throw new IOException(e.Message + Environment.NewLine + Log, e);
            }
        }

        /// <summary>Sends one request on a new connection and reads its answer frames.</summary>
        public List<object> Ask(object request)
        {
            using (var client = Connect())
            {
                client.ReceiveTimeout = 20000;
                var stream = client.GetStream();
                RequestFraming.WriteObject(stream, request);
                var answers = new List<object>();
                object answer;
                while (RequestFraming.TryReadObject(stream, out answer))
                    answers.Add(answer);
                return answers;
            }
        }

        /// <summary>Sends one HTTP GET on a new connection and reads the whole response.</summary>
        public string Http(string path)
        {
            using (var client = Connect())
            {
                client.ReceiveTimeout = 20000;
                var request = Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
                client.GetStream().Write(request, 0, request.Length);
                return new StreamReader(client.GetStream()).ReadToEnd();
            }
        }

        public void Dispose()
        {
            try
            {
                if (!_server.HasExited)
                {
                    _server.StandardInput.WriteLine();
                    if (!_server.WaitForExit(30000))
                        _server.Kill();
                }
            }
            finally
            {
                try { Directory.Delete(_app, true); } catch (IOException) { }
            }
        }
    }
}
