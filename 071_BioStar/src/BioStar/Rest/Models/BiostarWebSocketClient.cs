/*
 * Opens an authenticated BioStar WebSocket session by logging in for a session id, connecting with
 * it, sending the id as the first message, checking that the JSON reply's code is 0, and then
 * starting events. ConnectWithRetryAsync repeats this, waiting a minute after each failure. When a
 * returned socket is disposed, its session is logged out.
 */
using Newtonsoft.Json;
using Torvinix.Biostar2.Settings;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace BioStar.Rest.Models
{
    public class BiostarWebSocketClient
    {
        private readonly bool isSecuredConnection;
        private readonly string host;
        /// <summary>
        /// One login session object serves every connection this instance opens, for login,
        /// starting events and logout.
        /// </summary>
        private readonly SessionClient biostarLoginSession;
        

        public BiostarWebSocketClient(BiostarGeneralSettings config)
        {
            host = config.Host;
            isSecuredConnection = config.IsSecureConnectionEnabled;
            biostarLoginSession = new SessionClient(config.Host, config.UserName, config.Password, config.IsSecureConnectionEnabled);
        }

        internal async Task<WebSocketSession> ConnectWithRetryAsync(CancellationToken ct)
        {
            // Keeps trying to establish the connection until it succeeds or is cancelled.
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    // BioStar2 auth.
                    WebSocketSession webSocketClient = await EstablishAsync(ct);

                    BiostarPlugin.GetLogger().DebugFormat($"Torvinix.Biostar2. Successful connected websocket to {host}");

                    return webSocketClient;
                }
                catch (Exception e)
                {
                    BiostarPlugin.GetLogger().Error(e,$"Torvinix.Biostar2. Connection error to {host}.");
                    // If cancellation happens during this wait, Task.Delay throws and the
                    // exception leaves the loop from inside the catch block.
                    await Task.Delay(60000, ct);
                }
            }

            // This is reached only when cancellation is seen at the loop condition.
            throw new OperationCanceledException();
        }

        

        /// <summary>
        /// Creates new connection to websocket.
        /// </summary>
        public async Task<WebSocketSession> EstablishAsync(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            string bs_sid = await biostarLoginSession.LoginAsync(ct);

            WebSocketSession clientWebSocket = await WebSocketSession.ConnectAsync(host, isSecuredConnection, ct, bs_sid);
            // On disposal, the handler logs out using the socket's SessionKey.
            clientWebSocket.Disposed += ClientWebSocket_Disposed;

            // Authentication.
            string request = "bs-session-id=" + bs_sid;
            await clientWebSocket.SendAsync(request, ct);

            // Getting response.
            string response = await clientWebSocket.ReceiveAsync(ct);
            
            // Any code other than 0, such as 1, throws a ProtocolException, which
            // ConnectWithRetryAsync catches and then retries.
            if (JsonConvert.DeserializeObject<EstablishConnectionResponseMessage>(response).Response.Code != 0)
            {
                throw new ProtocolException("Can't establish connection. Wrong response code:\r\n " + response);
            }

            await biostarLoginSession.StartEventsAsync(bs_sid, ct);

            return clientWebSocket;
        }

        /// <summary>
        /// Because this is an async void handler, errors must be caught inside it, since no caller
        /// awaits it. CancellationToken.None keeps the logout from being cancelled.
        /// </summary>
        private async void ClientWebSocket_Disposed(object sender, EventArgs e)
        {
            WebSocketSession socket = (WebSocketSession)sender;
            try
            {
                await this.biostarLoginSession.LogoutAsync(socket.SessionKey, CancellationToken.None);
            }
            catch (Exception e2)
            {
                BiostarPlugin.GetLogger().Error(e2,"Torvinix.Biostar2. Dispose WebSocketClient error.");
            }
        }


        class Response
        {
            [JsonProperty("code")]
            public int Code { get; set; }
        }

        /// <summary>
        /// This maps a reply shaped like {"Response":{"code":0}}.
        /// </summary>
        class EstablishConnectionResponseMessage
        {
            [JsonProperty("Response")]
            public Response Response { get; set; }
        }
    }
}
