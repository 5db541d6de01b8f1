/*
 * Accepts a WebSocket upgrade on GET /webapi/ws and hands the socket to a new
 * WebSocketsCommandsDispatcher. The request awaits that dispatcher's listen loop, so the HTTP
 * request lasts as long as the loop runs.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets;
using ArchiveEpisodesAgent.WebSockets.CommandProcessors;
using ArchiveEpisodesAgent.WebSockets.DTO;

namespace ArchiveEpisodesAgent.Controllers
{
    [ApiController]
    public class WebSocketRequestController : ControllerBase
    {
        [HttpGet("/webapi/ws")]
        public async Task Get()
        {
            var webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync();

            try
            {
                await new WebSocketsCommandsDispatcher(webSocket).StartListenLoop();
            }
            catch (Exception e)
            {
                Console.WriteLine("WebSocketRequestController.Get - Exception:");
                Console.WriteLine($"--> Get####{webSocket.GetHashCode()}");
                Console.WriteLine(e);
            }
        }
    }
}
