// Types of 023 (defined nowhere else): the WebSocket client the signal-server session runs on,
// written from the members this part calls, over System.Net.WebSockets.ClientWebSocket.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Gardalor.ClientServer.WebSockets
{
	/// <summary>WebSocket close statuses, with the program's own codes from 4000 on.</summary>
	public enum WebSocketCloseStatusExtension
	{
		NormalClosure = 1000,
		EndpointUnavailable = 1001,
		ProtocolError = 1002,
		InvalidMessageType = 1003,
		Empty = 1005,
		AbnormalClosure = 1006,
		InvalidPayloadData = 1007,
		PolicyViolation = 1008,
		MessageTooBig = 1009,
		MandatoryExtension = 1010,
		InternalServerError = 1011,
		PeersDisabled = 4001
	}

	public class ClientWebSocketUnsupportedException : Exception
	{
		public ClientWebSocketUnsupportedException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	/// <summary>
	/// One WebSocket connection with basic authorization: hands each received message to the data
	/// receiver and tells the close listeners how it was closed.
	/// </summary>
	public class WebSocketClient : IDisposable
	{
		private readonly Uri _uri;
		private readonly string _authorization;
		private readonly int _keepAliveSeconds;
		private readonly List<Action<WebSocketCloseStatusExtension>> _closeListeners = new List<Action<WebSocketCloseStatusExtension>>();
		private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
		private Action<byte[]> _dataReceiver;
		private ClientWebSocket _socket;
		private CancellationTokenSource _receiveCancellation;
		private bool _closing;

		public WebSocketClient(string url, string userName, string password, int keepAliveSeconds)
		{
			_uri = new Uri(url.Replace("https://", "wss://").Replace("http://", "ws://"));
			_authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
			_keepAliveSeconds = keepAliveSeconds;
		}

		public void AddOnCloseListener(Action<WebSocketCloseStatusExtension> listener)
		{
			_closeListeners.Add(listener);
		}

		public void SetDataReceiver(Action<byte[]> receiver)
		{
			_dataReceiver = receiver;
		}

		public async Task OpenConnection()
		{
			try
			{
				_socket = new ClientWebSocket();
			}
			catch (PlatformNotSupportedException e)
			{
				throw new ClientWebSocketUnsupportedException(e.Message, e);
			}
			_socket.Options.SetRequestHeader("Authorization", _authorization);
			_socket.Options.KeepAliveInterval = TimeSpan.FromSeconds(_keepAliveSeconds);
			await _socket.ConnectAsync(_uri, CancellationToken.None);
			_receiveCancellation = new CancellationTokenSource();
			var socket = _socket;
			var token = _receiveCancellation.Token;
			Task.Run(() => ReceiveLoop(socket, token));
		}

		public async Task SendData(string text)
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			await _sendLock.WaitAsync();
			try
			{
				await _socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
			}
			finally
			{
				_sendLock.Release();
			}
		}

		public async Task CloseConnection()
		{
			_closing = true;
			if (_socket != null && _socket.State == WebSocketState.Open)
				await _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
			_receiveCancellation?.Cancel();
		}

		public void Dispose()
		{
			_receiveCancellation?.Cancel();
			_socket?.Dispose();
		}

		private async Task ReceiveLoop(ClientWebSocket socket, CancellationToken token)
		{
			var buffer = new byte[65536];
			var status = WebSocketCloseStatusExtension.AbnormalClosure;
			try
			{
				while (!token.IsCancellationRequested)
				{
					using (var message = new MemoryStream())
					{
						WebSocketReceiveResult result;
						do
						{
							result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
							message.Write(buffer, 0, result.Count);
						} while (!result.EndOfMessage);

						if (result.MessageType == WebSocketMessageType.Close)
						{
							status = (WebSocketCloseStatusExtension)(int)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
							if (socket.State == WebSocketState.CloseReceived)
								await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
							break;
						}
						_dataReceiver?.Invoke(message.ToArray());
					}
				}
			}
			catch (Exception)
			{
				// A broken connection ends the loop; the listeners hear AbnormalClosure.
			}
			if (_closing)
				return;
			foreach (var listener in _closeListeners)
				listener(status);
		}
	}
}
