using System;
using Newtonsoft.Json;

namespace m7PtxAxH3O98Jrwsbct
{
	/// <summary>
	/// Addresses of the servers on this machine and of servers by host and port.
	/// </summary>
	public static class ServerUrlBuilder
	{
		/// <summary>
		/// The address of the server on this machine at the given HTTP port (loopback).
		/// </summary>
		public static string PreparePort(int port)
		{
			return "http://127.0.0.1:" + port;
		}

		public static string CombineUri(string host, int port, string protocol)
		{
			return new UriBuilder(string.IsNullOrEmpty(protocol) ? "http" : protocol, host, port).Uri.ToString().TrimEnd('/');
		}
	}

	public static class JsonDeserializer
	{
		public static T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}

	public static class TickCountHelper
	{
		/// <summary>
		/// True when intervalMs or more have passed since startTick (Environment.TickCount); the
		/// subtraction wraps, so it holds across the counter's overflow.
		/// </summary>
		public static bool IsElapsed(int startTick, int intervalMs)
		{
			return unchecked(Environment.TickCount - startTick) >= intervalMs;
		}
	}
}
