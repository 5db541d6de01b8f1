using System;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// ClientResponder under the names the command processors call, on this factory's replies.
    /// </summary>
    public partial class WebSocketResponseFactory
    {
        public CommandResponse CreateSuccess(BaseClientCommand command) => CreateEmptySuccessMessage(command);
        public CommandResponse CreateSuccessResponse(BaseClientCommand command) => CreateEmptySuccessMessage(command);
        public CommandResponse CreateCommandFromRequest(BaseClientCommand command) => CreateEmptySuccessMessage(command);
        public CommandResponse CreateError(string text, BaseClientCommand command) => CreateErrorMessage(text, command);
        public CommandResponse CreateError(string text, CommandType commandType) => CreateErrorMessage(text, commandType);
        public CommandResponse CreateErrorCommand(string text, CommandType commandType) => CreateErrorMessage(text, commandType);
        public CommandResponse CreateErrorResponse(string text, BaseClientCommand command) => CreateErrorMessage(text, command);
        public CommandResponse CreateErrorResponse(Guid commandId, CommandType commandType, string text) => CreateErrorMessage(commandId, commandType, text);

        public CommandResponse CreateSuccessResponse(Guid requestId, CommandType commandType, SuccessParams successParams, Newtonsoft.Json.JsonSerializerSettings settings) =>
            CreateSuccessMessage(requestId, commandType, successParams, settings);

        public CommandResponse CreateNoAccessResponse(Guid commandId, CommandType commandType) =>
            new CommandResponse(commandId, commandType, MessageCode.Error, SerializeError("Access forbidden.", ErrorReason.AccessForbidden));

        public CommandResponse CreateRealTimeForbiddenRequest(Guid commandId, CommandType commandType) =>
            new CommandResponse(commandId, commandType, MessageCode.Error, SerializeError("Real time access forbidden.", ErrorReason.AccessForbidden));

        public CommandResponse CreateArchiveForbiddenRequest(Guid commandId, CommandType commandType) =>
            new CommandResponse(commandId, commandType, MessageCode.Error, SerializeError("Archive access forbidden.", ErrorReason.AccessForbidden));
    }
}
