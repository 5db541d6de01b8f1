using AppEnvironment;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Gardalor;
using Gardalor.Config;
using Logging;

namespace ServerCore
{
    /// <summary>
    /// Base of the HTTP request processors. The network layer creates the processor through DI, hands it
    /// the request with Attach, then calls AfterConstruct and ProcessRequest. Without an override the
    /// processor answers 200 with an empty body.
    /// </summary>
    public abstract partial class RequestProcessorBase
    {
        private ServerRequestInfo request;
        private ResponseWrapper response;

        public ServerRequestInfo Request => request;
        public ResponseWrapper Response => response;
        public ClientData ClientData { get; private set; }
        public User User { get; private set; }
        public AuthInfo AuthInfo { get; private set; }

        /// <summary>True once AfterConstruct has finished its header set-up.</summary>
        public bool IsConstructed { get; private set; }

        /// <summary>Gives the processor its request, response and caller.</summary>
        public void Attach(ServerRequestInfo request, ResponseWrapper response, ClientData clientData, User user, AuthInfo authInfo)
        {
            this.request = request;
            this.response = response;
            ClientData = clientData;
            User = user;
            AuthInfo = authInfo;
            RequestContext.SetCurrentResponse(response);
            NetworkProtocolProvider.SetCurrentUser(user);
        }

        /// <summary>Runs AfterConstruct then ProcessRequest, and completes the response.</summary>
        public void Run()
        {
            AfterConstruct();
            ProcessRequest();
            if (!response.IsCompleted)
                response.Complete();
        }

        public ServerRequestInfo GetRequest() => request;
        public ResponseWrapper GetResponse() => response;

        protected virtual void AfterConstruct()
        {
            CompleteConstruction();
        }

        protected void CompleteConstruction()
        {
            IsConstructed = true;
        }

        protected void FinishInitialization()
        {
            CompleteConstruction();
        }

        public virtual void ProcessRequest()
        {
            response.StatusCode = (int)HttpStatusCode.OK;
            response.ContentLength64 = 0;
            response.Complete();
        }

        /// <summary>Writes a plain UTF-8 text answer with the status and completes the response.</summary>
        protected void WriteResultAndClose(HttpStatusCode statusCode, string text)
        {
            var data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            response.StatusCode = (int)statusCode;
            if (response.ContentType == null)
                response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.OutputStream.Close();
            response.Complete();
        }

        /// <summary>
        /// Called when the given channels are gone (removed or no longer allowed): a processor that
        /// streams them ends its stream.
        /// </summary>
        public virtual void StopStreaming(IEnumerable<Guid> channels)
        {
        }

        /// <summary>
        /// Called after a wrong login or password: slows the next attempt from the same client.
        /// </summary>
        protected void CheckAntiFloodWhenIncorrectLoginOrPassword()
        {
            AntiFlood.Register(ClientData?.ClientAddress);
        }
    }
}
