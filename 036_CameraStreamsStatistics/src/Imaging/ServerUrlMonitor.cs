using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace Imaging
{
	/// <summary>
	/// Server addresses found unreachable: each is kept in the cache and tried again every few
	/// seconds; once it answers it leaves the cache and the cache-changed handlers get its URL.
	/// </summary>
	public abstract class ServerUrlMonitor : IDisposable
	{
		private const int RetryIntervalMs = 5000;

		private readonly object _sync = new object();
		private readonly HashSet<string> _urls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private readonly Timer _timer;
		private Action<string> _cacheChanged;
		private bool _checking;

		protected ServerUrlMonitor()
		{
			_timer = new Timer(CheckUrls, null, RetryIntervalMs, RetryIntervalMs);
		}

		public bool IsInCaches(string url)
		{
			if (string.IsNullOrEmpty(url))
				return false;
			lock (_sync)
				return _urls.Contains(url);
		}

		public void AddUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
				return;
			lock (_sync)
				_urls.Add(url);
		}

		public void AddCacheChangedHandler(Action<string> handler)
		{
			lock (_sync)
				_cacheChanged += handler;
		}

		public void RemoveCacheChangedHandler(Action<string> handler)
		{
			lock (_sync)
				_cacheChanged -= handler;
		}

		/// <summary>True when the server at the URL answers now.</summary>
		protected abstract bool IsReachable(string url);

		private void CheckUrls(object state)
		{
			List<string> urls;
			lock (_sync)
			{
				if (_checking || _urls.Count == 0)
					return;
				_checking = true;
				urls = new List<string>(_urls);
			}

			try
			{
				foreach (var url in urls)
				{
					if (!IsReachable(url))
						continue;
					Action<string> handlers;
					lock (_sync)
					{
						_urls.Remove(url);
						handlers = _cacheChanged;
					}
					handlers?.Invoke(url);
				}
			}
			catch (Exception exception)
			{
				Log.Error(exception, "Server url monitor");
			}
			finally
			{
				lock (_sync)
					_checking = false;
			}
		}

		public void Dispose()
		{
			_timer.Dispose();
		}
	}

	/// <summary>
	/// The gateway's monitor of the servers its cameras are on: a server counts as back when its
	/// URL answers an HTTP request.
	/// </summary>
	public class CameraOnlineController : ServerUrlMonitor
	{
		private const int PingTimeoutMs = 5000;
		private readonly HttpClientContext _context = new HttpClientContext();

		protected override bool IsReachable(string url)
		{
			try
			{
				UrlPingClient.CheckConnection(null, _context, url, PingTimeoutMs, CancellationToken.None);
				return true;
			}
			catch (WebException)
			{
				return false;
			}
		}
	}

	/// <summary>
	/// The HTTP client the pings of one requester go through.
	/// </summary>
	public class HttpClientContext
	{
		public HttpClientContext()
		{
			Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		}

		public HttpClient Client { get; }
	}

	/// <summary>
	/// Checks that a server answers at a URL: any HTTP answer within the timeout counts; no answer,
	/// a refused connection or a timeout throws WebException.
	/// </summary>
	internal static class UrlPingClient
	{
		public static void CheckConnection(Frames2.ILogger log, HttpClientContext context, string url, int timeoutMs, CancellationToken cancellationToken)
		{
			using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
			{
				timeout.CancelAfter(timeoutMs);
				try
				{
					using (var request = new HttpRequestMessage(HttpMethod.Get, url))
					using (context.Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, timeout.Token).GetAwaiter().GetResult())
					{
					}
				}
				catch (Exception exception) when (exception is HttpRequestException || exception is OperationCanceledException)
				{
					log?.Info("No answer from " + url + ": " + exception.Message);
					throw new WebException("No answer from " + url, exception, WebExceptionStatus.ConnectFailure, null);
				}
			}
		}
	}
}
