/*
 * Declares builders for command responses sent to WebSocket clients. Success responses carry typed
 * parameters or an empty body. Error responses are keyed by request id, command type or the
 * originating client command. Dedicated builders cover forbidden access, HTTP denial, missing
 * media streams, connection limits, blocked users and access refusal.
 */
using System;
using System.Text.Json;

namespace ArchiveEpisodesAgent.WebSockets
{
    public interface ICommandResponseFactory
    {
        CommandResponse CreateSuccessWithParams<TParams>(Guid requestId, CommandType commandType, TParams responseParams);
        
        /// <summary>
        /// Takes serializer options explicitly, unlike CreateSuccessWithParams, so the caller
        /// decides how the success parameters are serialized.
        /// </summary>
        CommandResponse CreateSuccess(Guid requestId, CommandType commandType, SuccessParams successParams, JsonSerializerOptions serializerSettings);
        
        CommandResponse CreateError(string errorMessage, BaseClientCommand clientCommand);
        
        CommandResponse CreateError(string errorMessage, CommandType commandType);
        
        CommandResponse CreateError(Guid requestId, CommandType commandType, string errorMessage);
        
        CommandResponse CreateForbiddenError();
        
        CommandResponse CreateHttpDeniedError();

        CommandResponse CreateForbiddenError(BaseClientCommand clientCommand);
        
        CommandResponse CreateForbiddenError(Guid requestId, CommandType commandType);

        CommandResponse CreateSuccessWithEmptyBody(BaseClientCommand clientCommand);
        
        CommandResponse CreateMediaStreamNotFoundError(Guid cameraRequestStreamId, CommandType commandType);

        CommandResponse CreateConnectionLimitReachedError(Guid requestId);

        CommandResponse CreateUserBlockedError(Guid requestId);
        
        CommandResponse CreateAccessForbiddenError(Guid requestId);
    }
}
