/*
 * Serves the WebSocket endpoint: non-WebSocket requests get 400, and others are authorized into a
 * connection controller whose handling is awaited, so the HTTP request stays open until that
 * handling finishes.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using ArchiveEpisodesAgent.WebSockets;
using AgentCore;

namespace ArchiveEpisodesAgent.Controllers
{
    [ApiController]
    public class WebSocketRequestController : ControllerBase
    {
        private readonly IHttpAuthorizer _webSocketConnectionControllerFactory;
        private readonly ILogger<WebSocketRequestController> _logger;

        public WebSocketRequestController(
            IHttpAuthorizer webSocketConnectionControllerFactory,
            ILogger<WebSocketRequestController> logger)
        {
            _webSocketConnectionControllerFactory = webSocketConnectionControllerFactory;
            _logger = logger;
        }

        [HttpGet("/webapi/ws")]
        public async Task Get()
        {
            // The check comes before authorization, so plain HTTP calls never reach the connection
            // controller.
            if (!HttpContext.WebSockets.IsWebSocketRequest)
            {
                HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            try
            {
                // Authorize and connection handling share one try, so a failure in either is
                // logged and swallowed without setting a status code here.
                var connectionController = _webSocketConnectionControllerFactory.Authorize(HttpContext);
                await connectionController.HandleConnectionAsync();
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error web socket.(9401E8F8-12F8-4C78-8BC0-EA49CF239543)");
            }
        }
    }
}
