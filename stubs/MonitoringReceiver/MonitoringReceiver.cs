// Stand-in for the monitoring server (an outside server): takes the monitoring agent's
// SaveMonitoringInfo posts (and the video server's SaveMonitoringServers reports) on loopback and keeps what it got. Not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;

namespace MonitoringReceiverStandIn
{
	/// <summary>
	/// Listens on http://127.0.0.1:port/ for POST api/SaveMonitoringInfo and api/SaveMonitoringServers
	/// (direct) and SaveMonitoringInfo / SaveMonitoringServers (through a proxy), un-gzips the body when its Content-Encoding says gzip,
	/// keeps each body (JSON text) with its path, and answers 200.
	/// </summary>
	public class MonitoringReceiver : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();
		private readonly List<KeyValuePair<string, string>> _received = new List<KeyValuePair<string, string>>();
		private Thread _thread;

		public MonitoringReceiver(int port)
		{
			Port = port;
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public int Port { get; }

		public event Action<string, string> Received;

		public void Start()
		{
			_listener.Start();
			_thread = new Thread(Serve) { IsBackground = true, Name = "MonitoringReceiver" };
			_thread.Start();
		}

		/// <summary>
		/// The bodies received so far, as (path, JSON) pairs.
		/// </summary>
		public List<KeyValuePair<string, string>> GetReceived()
		{
			lock (_received)
				return new List<KeyValuePair<string, string>>(_received);
		}

		private void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				try
				{
					Handle(context);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("MonitoringReceiver: " + ex.Message);
					try { context.Response.StatusCode = 400; context.Response.Close(); } catch (Exception) { }
				}
			}
		}

		private void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var path = request.Url.AbsolutePath.TrimStart('/');
			if (request.HttpMethod != "POST" || (path != "api/SaveMonitoringInfo" && path != "SaveMonitoringInfo" && path != "api/SaveMonitoringServers" && path != "SaveMonitoringServers"))
			{
				context.Response.StatusCode = 404;
				context.Response.Close();
				return;
			}

			Stream body = request.InputStream;
			if (string.Equals(request.Headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase))
				body = new GZipStream(body, CompressionMode.Decompress);
			string json;
			using (var reader = new StreamReader(body, Encoding.UTF8))
				json = reader.ReadToEnd();

			lock (_received)
				_received.Add(new KeyValuePair<string, string>(path, json));
			Received?.Invoke(path, json);
			context.Response.StatusCode = 200;
			context.Response.Close();
		}

		public void Dispose()
		{
			try { _listener.Stop(); } catch (Exception) { }
			_listener.Close();
		}

		/// <summary>
		/// MonitoringReceiver [port]: listens (8889 by default) and prints each body it gets.
		/// </summary>
		public static void Main(string[] args)
		{
			var port = args.Length > 0 ? int.Parse(args[0]) : 8889;
			using (var receiver = new MonitoringReceiver(port))
			{
				receiver.Received += (path, json) => Console.WriteLine(DateTime.Now + " " + path + " " + json);
				receiver.Start();
				Console.WriteLine("Monitoring receiver stand-in on http://127.0.0.1:" + port + "/ (Ctrl+C stops)");
				var stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
		}
	}
}
