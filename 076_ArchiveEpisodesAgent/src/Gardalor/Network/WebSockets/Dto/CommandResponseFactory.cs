/*
 * Builds CommandResponse objects for WebSocket replies. Success variants wrap their payload in a
 * BodyResponse or a SuccessResponse. Every error variant goes through CreateErrorInner, which
 * places a message and an ErrorReason in ErrorResponse.ErrorParams. Where no command is known, the
 * request id is Guid.Empty and the type is CommandType.Unknown.
 */
using System;
using System.Text.Json;
using ArchiveEpisodesAgent.WebSockets;

namespace Gardalor.Network.WebSockets.Dto {
    public class CommandResponseFactory : ICommandResponseFactory
    {
        /// <inheritdoc />
        public CommandResponse CreateSuccessWithParams<TParams>(Guid requestId, CommandType commandType, TParams responseParams)
        {
            // Nests the caller's params inside BaseResponse<TParams>.Params, which becomes
            // BodyResponse.Success.
            return new(requestId, commandType, new BodyResponse {Success = new BaseResponse<TParams> {Params = responseParams}});
        }

        /// <inheritdoc />
        public CommandResponse CreateSuccess(Guid requestId, CommandType commandType, SuccessParams successParams, JsonSerializerOptions serializerSettings) {
            // The only factory method that hands JsonSerializerOptions to the CommandResponse
            // constructor; all the others use the three-argument form.
            return new(requestId, commandType, new SuccessResponse {SuccessParams = successParams}, serializerSettings);
        }

        /// <inheritdoc />
        public CommandResponse CreateError(string errorMessage, BaseClientCommand clientCommand) {
            // Copies RequestId and CommandType from the command, so a null clientCommand throws
            // NullReferenceException; the reason defaults to ErrorReason.None.
            return CreateErrorInner(clientCommand.RequestId, clientCommand.CommandType, errorMessage);
        }

        /// <inheritdoc />
        public CommandResponse CreateError(string errorMessage, CommandType commandType) {
            // With no request to echo, Guid.Empty is sent as the request id.
            return CreateErrorInner(Guid.Empty, commandType, errorMessage);
        }

        /// <inheritdoc />
        public CommandResponse CreateError(Guid requestId, CommandType commandType, string errorMessage)
        {
            return CreateErrorInner(requestId, commandType, errorMessage);
        }

        /// <inheritdoc />
        public CommandResponse CreateForbiddenError()
        {
            // Same message as CreateHttpDeniedError below; clients can tell the two apart only by
            // Reason, which is AccessForbidden here and HttpDenied there.
            return CreateErrorInner(Guid.Empty, CommandType.Unknown, ErrorMessages.AccessForbidden, ErrorReason.AccessForbidden);
        }

        /// <inheritdoc />
        public CommandResponse CreateHttpDeniedError()
        {
            return CreateErrorInner(Guid.Empty, CommandType.Unknown, ErrorMessages.AccessForbidden, ErrorReason.HttpDenied);
        }

        /// <inheritdoc />
        public CommandResponse CreateForbiddenError(BaseClientCommand clientCommand)
        {
            return CreateErrorInner(clientCommand.RequestId, clientCommand.CommandType, ErrorMessages.AccessForbidden, ErrorReason.AccessForbidden);
        }

        /// <inheritdoc />
        public CommandResponse CreateForbiddenError(Guid requestId, CommandType commandType)
        {
            return CreateErrorInner(requestId, commandType, ErrorMessages.AccessForbidden, ErrorReason.AccessForbidden);
        }

        /// <inheritdoc />
        public CommandResponse CreateSuccessWithEmptyBody(BaseClientCommand clientCommand)
        {
            // The BodyResponse is created with none of its properties set, unlike
            // CreateSuccessWithParams, which fills Success.
            return new(clientCommand.RequestId, clientCommand.CommandType, new BodyResponse());
        }

        /// <inheritdoc />
        public CommandResponse CreateMediaStreamNotFoundError(Guid cameraRequestStreamId, CommandType commandType)
        {
            // The stream id is sent in the request-id slot, with a fixed "Stream was not found"
            // message and ErrorReason.None, unlike the other named errors.
            return CreateErrorInner(cameraRequestStreamId, commandType, "Stream was not found", ErrorReason.None);
        }

        /// <inheritdoc />
        public CommandResponse CreateConnectionLimitReachedError(Guid requestId)
        {
            // Uses CommandType.Unknown whatever command was running; only the request id
            // identifies the failed call.
            return CreateErrorInner(requestId, CommandType.Unknown, ErrorMessages.ConnectionLimitReached, ErrorReason.ClientConnectionLimitReachedError);
        }

        /// <inheritdoc />
        public CommandResponse CreateUserBlockedError(Guid requestId)
        {
            return CreateErrorInner(requestId, CommandType.Unknown, ErrorMessages.UserBlocked, ErrorReason.UserBlocked);
        }

        /// <inheritdoc />
        public CommandResponse CreateAccessForbiddenError(Guid requestId)
        {
            // Builds the same response as CreateForbiddenError(requestId, CommandType.Unknown).
            return CreateErrorInner(requestId, CommandType.Unknown, ErrorMessages.AccessForbidden, ErrorReason.AccessForbidden);
        }

        /// <summary>
        /// reason defaults to None, which is what the three plain CreateError overloads produce.
        /// </summary>
        private CommandResponse CreateErrorInner(Guid requestId, CommandType commandType, string errorMessage, ErrorReason reason = ErrorReason.None)
        {
            return new(requestId, commandType, new ErrorResponse
            {
                ErrorParams = new ErrorParams
                {
                    Message = errorMessage,
                    Reason = reason
                }
            });
        }
    }
}
