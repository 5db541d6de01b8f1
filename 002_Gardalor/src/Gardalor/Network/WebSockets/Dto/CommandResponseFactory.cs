/*
 * Builds CommandResponse objects for the WebSocket protocol. Most methods wrap a success or error
 * object, serialize it to JSON with System.Text.Json and encode it as UTF-8 for the payload. They
 * then pair the payload with a request id, a command type and a message code. Error payloads carry
 * a message and an ErrorReason, which stays None unless a method passes a specific one. Forbidden
 * responses carry no payload.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using ArchiveEpisodesAgent.WebSockets;

namespace Gardalor.Network.WebSockets.Dto
{
    public class CommandResponseFactory : ICommandResponseFactory
    {
        public CommandResponse CreateSuccessWithParams<TParams>(Guid requestId, CommandType commandType, TParams responseParams)
        {
            // Unlike CreateSuccess, the params object is serialized as is, not wrapped in a
            // SuccessResponse.
            var payload = CreateResponsePayload(responseParams);
            var response = new CommandResponse(requestId, commandType, MessageCode.OkWithJsonBody, payload);
            return response;
        }

        public CommandResponse CreateSuccess(Guid requestId, CommandType commandType, SuccessParams successParams, JsonSerializerOptions serializerSettings)
        {
            var successResponse = new SuccessResponse
            {
                SuccessParams = successParams
            };
            // The caller's options control this payload's JSON shape; null falls back to the
            // serializer defaults.
            var payload = CreateSuccessResponsePayload(successResponse, serializerSettings);
            var response = new CommandResponse(requestId, commandType, MessageCode.OkWithJsonBody, payload);
            return response;
        }

        public CommandResponse CreateError(string errorMessage, BaseClientCommand clientCommand)
        {
            var payload = CreateErrorResponsePayload(errorMessage);
            var messageCode = MessageCode.Error;
            var response = new CommandResponse(clientCommand.RequestId, clientCommand.CommandType, messageCode, payload);
            return response;
        }

        public CommandResponse CreateError(string errorMessage, CommandType commandType)
        {
            var payload = CreateErrorResponsePayload(errorMessage);
            var messageCode = MessageCode.Error;
            // With no request to answer, a fresh Guid fills the request id, so this response
            // matches no request the client sent.
            var response = new CommandResponse(Guid.NewGuid(), commandType, messageCode, payload);
            return response;
        }

        public CommandResponse CreateError(Guid requestId, CommandType commandType, string errorMessage)
        {
            var payload = CreateErrorResponsePayload(errorMessage);
            var response = new CommandResponse(requestId, commandType, MessageCode.Error, payload);
            return response;
        }

        public CommandResponse CreateForbiddenError()
        {
            // Carries only the Forbidden code, with no payload, and reports under Authorize with a
            // new request id.
            var response = new CommandResponse(Guid.NewGuid(), CommandType.Authorize, MessageCode.ForbiddenError);
            return response;
        }

        public CommandResponse CreateHttpDeniedError()
        {
            // The HttpDenied reason separates this case from other Authorize errors, which share
            // the Error code.
            var payload = CreateErrorResponsePayload("Http connection denied.", ErrorReason.HttpDenied);
            var response = new CommandResponse(Guid.NewGuid(), CommandType.Authorize, MessageCode.Error, payload);
            return response;
        }

        public CommandResponse CreateForbiddenError(BaseClientCommand clientCommand)
        {
            var response = new CommandResponse(clientCommand.RequestId, clientCommand.CommandType, MessageCode.ForbiddenError);
            return response;
        }

        public CommandResponse CreateForbiddenError(Guid requestId, CommandType commandType)
        {
            var response = new CommandResponse(requestId, commandType, MessageCode.ForbiddenError);
            return response;
        }

        /// <summary>
        /// "Empty body" is only the message code. A SuccessResponse with default SuccessParams is
        /// still serialized into the payload.
        /// </summary>
        public CommandResponse CreateSuccessWithEmptyBody(BaseClientCommand clientCommand)
        {
            var successResponse = new SuccessResponse
            {
                SuccessParams = new SuccessParams()
            };
            var payload = CreateSuccessResponsePayload(successResponse);
            var response = new CommandResponse(clientCommand.RequestId, clientCommand.CommandType, MessageCode.OkWithEmptyBody, payload);
            return response;
        }

        /// <summary>
        /// The stream id fills the request id slot of the response.
        /// </summary>
        public CommandResponse CreateMediaStreamNotFoundError(Guid cameraRequestStreamId, CommandType commandType)
        {
            var payload = CreateErrorResponsePayload("Stream not found.");
            var response = new CommandResponse(cameraRequestStreamId, commandType, MessageCode.Error, payload);
            return response;
        }

        /// <summary>
        /// Like the user-blocked and access-forbidden errors below, this reports under Authorize
        /// with a dedicated ErrorReason and keeps the caller's request id.
        /// </summary>
        public CommandResponse CreateConnectionLimitReachedError(Guid requestId)
        {
            var payload = CreateErrorResponsePayload("Limit of client connection reached.", ErrorReason.ClientConnectionLimitReachedError);
            var response = new CommandResponse(requestId, CommandType.Authorize, MessageCode.Error, payload);
            return response;
        }

        public CommandResponse CreateUserBlockedError(Guid requestId)
        {
            var payload = CreateErrorResponsePayload("User blocked.", ErrorReason.UserBlocked);
            var response = new CommandResponse(requestId, CommandType.Authorize, MessageCode.Error, payload);
            return response;
        }

        public CommandResponse CreateAccessForbiddenError(Guid requestId)
        {
            var payload = CreateErrorResponsePayload("Access forbidden.", ErrorReason.AccessForbidden);
            var response = new CommandResponse(requestId, CommandType.Authorize, MessageCode.Error, payload);
            return response;
        }

        /// <summary>
        /// All error payloads share one JSON shape, with message and reason inside ErrorParams.
        /// </summary>
        private byte[] CreateErrorResponsePayload(string message, ErrorReason reason = ErrorReason.None)
        {
            var errorResponse = new ErrorResponse
            {
                ErrorParams = new ErrorParams
                {
                    Message = message,
                    Reason = reason
                }
            };
            return CreateResponsePayload(errorResponse);
        }

        private byte[] CreateSuccessResponsePayload(SuccessResponse successResponse, JsonSerializerOptions serializerSettings = null)
        {
            return CreateResponsePayload(successResponse, serializerSettings);
        }

        /// <summary>
        /// Serializes to a string first, then to UTF-8 bytes. A null payloadObj becomes the JSON
        /// literal null.
        /// </summary>
        private byte[] CreateResponsePayload(object payloadObj, JsonSerializerOptions serializerSettings = null)
        {
            var payloadSerialized = JsonSerializer.Serialize(payloadObj, serializerSettings);
            return Encoding.UTF8.GetBytes(payloadSerialized);
        }
    }
}
