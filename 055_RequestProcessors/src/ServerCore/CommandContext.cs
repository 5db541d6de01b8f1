using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer.WebSockets;

namespace ServerCore
{
    /// <summary>
    /// The WebSocket client connection as a command processor sees it: who is signed in, and how to
    /// answer or close.
    /// </summary>
    public interface CommandContext
    {
        AuthInfo GetAuthInfo();
        Guid GetAssignedWorkspaceId();
        Task SendAsync(CommandResponse response);
        Task SendResponseAsync(CommandResponse response);
        Task SendCommandAsync(CommandResponse response);
        Task SendMessage(CommandResponse response);
        Task CloseAsync(WebSocketCloseStatus closeStatus, string message);
        Task CloseConnectionAsync(WebSocketCloseStatus closeStatus, string message);
    }

    /// <summary>
    /// Builds the server's replies to WebSocket commands.
    /// </summary>
    public interface ClientResponder
    {
        CommandResponse CreateSuccess(BaseClientCommand command);
        CommandResponse CreateSuccessResponse(BaseClientCommand command);
        CommandResponse CreateCommandFromRequest(BaseClientCommand command);
        CommandResponse CreateError(string text, BaseClientCommand command);
        CommandResponse CreateError(string text, CommandType commandType);
        CommandResponse CreateErrorCommand(string text, CommandType commandType);
        CommandResponse CreateErrorResponse(string text, BaseClientCommand command);
        CommandResponse CreateErrorResponse(Guid commandId, CommandType commandType, string text);
        CommandResponse CreateNoAccessResponse(Guid commandId, CommandType commandType);
        CommandResponse CreateRealTimeForbiddenRequest(Guid commandId, CommandType commandType);
        CommandResponse CreateArchiveForbiddenRequest(Guid commandId, CommandType commandType);
        CommandResponse CreateSuccessResponse(Guid requestId, CommandType commandType, SuccessParams successParams, Newtonsoft.Json.JsonSerializerSettings settings);
    }

    /// <summary>
    /// A WebSocket command processor as the session sees it.
    /// </summary>
    public interface CommandProcessor
    {
        void Initialize();
        Task ReleaseAsync();
        Task ProcessCommandAsync(string commandJson);
    }
}
