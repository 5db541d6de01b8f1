/*
 * Builds reply CommandEnvelopes for the WebSocket protocol by serializing small JSON contracts to
 * UTF-8 and pairing them with a request id, command type and message code. Success replies wrap
 * their parameters under a "success" object. Error replies go through SerializeError, which puts a
 * message and reason under an "error" object, and they carry code Error. Several fixed-text error
 * replies are bound to the Authorize command, and replies with no caller-supplied id get a fresh
 * Guid.
 */
using ArchiveEpisodesAgent.WebSockets;
using System;
using System.Text;
using System.Text.Json;

namespace AgentCore
{
    public class ResponseFactory : IMessageFactory
    {
        /// <summary>
        /// Serializes the parameters as they are, with no success wrapper and default serializer
        /// options, and marks the body OkWithJsonBody.
        /// </summary>
        public CommandEnvelope CreateMessage2<TParams>(Guid requestId, ArchiveEpisodesAgent.WebSockets.CommandType command, TParams parameters)
        {
            var payload = Serialize(parameters, options: null);
            var message = new CommandEnvelope(requestId, command, ArchiveEpisodesAgent.WebSockets.MessageCode.OkWithJsonBody, payload);

            return message;
        }

        /// <summary>
        /// Here the caller's options control the JSON, and SerializeSuccess passes them straight
        /// through.
        /// </summary>
        public CommandEnvelope CreateSuccessMessage(Guid requestId, ArchiveEpisodesAgent.WebSockets.CommandType command, SuccessParams successParams, JsonSerializerOptions options)
        {
            var contract = new Gardalor.Network.WebSockets.Dto.SuccessResponse
            {
                SuccessParams = successParams
            };

            var body = SerializeSuccess(contract, options);
            var message = new CommandEnvelope(requestId, command, ArchiveEpisodesAgent.WebSockets.MessageCode.OkWithJsonBody, body);

            return message;
        }

        /// <summary>
        /// Answers a received command with an error and reuses its request id and command type, so
        /// the reply matches the request.
        /// </summary>
        public CommandEnvelope ComposeCommand(string errorMessage, BaseClientCommand command)
        {
            var body = SerializeError(errorMessage);
            var messageCode = ArchiveEpisodesAgent.WebSockets.MessageCode.Error;

            var message = new CommandEnvelope(command.RequestId, command.CommandType, messageCode, body);

            return message;
        }

        /// <summary>
        /// With no request to answer, a new Guid becomes the request id.
        /// </summary>
        public CommandEnvelope ComposeCommand(string errorMessage, ArchiveEpisodesAgent.WebSockets.CommandType command)
        {
            var body = SerializeError(errorMessage);
            var messageCode = ArchiveEpisodesAgent.WebSockets.MessageCode.Error;

            var message = new CommandEnvelope(Guid.NewGuid(), command, messageCode, body);

            return message;
        }

        public CommandEnvelope ComposeCommand(Guid requestId, ArchiveEpisodesAgent.WebSockets.CommandType command, string errorMessage)
        {
            var body = SerializeError(errorMessage);
            var message = new CommandEnvelope(requestId, command, ArchiveEpisodesAgent.WebSockets.MessageCode.Error, body);

            return message;
        }

        /// <summary>
        /// Authorize reply with code ForbiddenError and a fresh id, built with the constructor that
        /// takes no payload.
        /// </summary>
        public CommandEnvelope CreateEmptyMessage()
        {
            var message = new CommandEnvelope(Guid.NewGuid(), ArchiveEpisodesAgent.WebSockets.CommandType.Authorize, ArchiveEpisodesAgent.WebSockets.MessageCode.ForbiddenError);

            return message;
        }

        /// <summary>
        /// Authorize error with reason HttpDenied, under a fresh id.
        /// </summary>
        public CommandEnvelope CreateAckMessage()
        {
            var body = SerializeError("Http connection denied.", Gardalor.Network.WebSockets.Dto.ErrorReason.HttpDenied);
            var message = new CommandEnvelope(Guid.NewGuid(), ArchiveEpisodesAgent.WebSockets.CommandType.Authorize, ArchiveEpisodesAgent.WebSockets.MessageCode.Error, body);

            return message;
        }

        /// <summary>
        /// ForbiddenError reply for a received command that keeps its id and type and has no
        /// payload.
        /// </summary>
        public CommandEnvelope CreateClientCommandMessage(BaseClientCommand command)
        {
            return new CommandEnvelope(command.RequestId, command.CommandType, ArchiveEpisodesAgent.WebSockets.MessageCode.ForbiddenError);
        }

        /// <summary>
        /// Same as the previous method, with the id and command passed in.
        /// </summary>
        public CommandEnvelope CreateTypedMessage(Guid requestId, ArchiveEpisodesAgent.WebSockets.CommandType command)
        {
            return new CommandEnvelope(requestId, command, ArchiveEpisodesAgent.WebSockets.MessageCode.ForbiddenError);
        }

        /// <summary>
        /// The body is a success wrapper around a new default SuccessParams, serialized with
        /// default options and sent under code OkWithEmptyBody.
        /// </summary>
        public CommandEnvelope CreateResponseMessage(BaseClientCommand command)
        {
            var contract = new Gardalor.Network.WebSockets.Dto.SuccessResponse
            {
                SuccessParams = new SuccessParams()
            };

            var body = SerializeSuccess(contract, null);
            return new CommandEnvelope(command.RequestId, command.CommandType, ArchiveEpisodesAgent.WebSockets.MessageCode.OkWithEmptyBody, body);
        }

        /// <summary>
        /// Error reply with the fixed text "Stream not found." and reason None.
        /// </summary>
        public CommandEnvelope CreateRequestMessage(Guid requestId, ArchiveEpisodesAgent.WebSockets.CommandType command)
        {
            var body = SerializeError("Stream not found.");
            var message = new CommandEnvelope(requestId, command, ArchiveEpisodesAgent.WebSockets.MessageCode.Error, body);

            return message;
        }

        /// <summary>
        /// This method and the next two send fixed Authorize errors for the given request id. They
        /// differ only in text and reason: the client connection limit here, then user blocked,
        /// then access forbidden.
        /// </summary>
        public CommandEnvelope CreateCancelMessage(Guid requestId)
        {
            var body = SerializeError("Limit of client connection reached.", Gardalor.Network.WebSockets.Dto.ErrorReason.ClientConnectionLimitReachedError);
            var message = new CommandEnvelope(requestId, ArchiveEpisodesAgent.WebSockets.CommandType.Authorize, ArchiveEpisodesAgent.WebSockets.MessageCode.Error, body);

            return message;
        }

        public CommandEnvelope CreateStatusMessage(Guid requestId)
        {
            var body = SerializeError("User blocked.", Gardalor.Network.WebSockets.Dto.ErrorReason.UserBlocked);
            var message = new CommandEnvelope(requestId, ArchiveEpisodesAgent.WebSockets.CommandType.Authorize, ArchiveEpisodesAgent.WebSockets.MessageCode.Error, body);

            return message;
        }

        public CommandEnvelope CreateCloseMessage(Guid requestId)
        {
            var body = SerializeError("Access forbidden.", Gardalor.Network.WebSockets.Dto.ErrorReason.AccessForbidden);
            var message = new CommandEnvelope(requestId, ArchiveEpisodesAgent.WebSockets.CommandType.Authorize, ArchiveEpisodesAgent.WebSockets.MessageCode.Error, body);

            return message;
        }

        /// <summary>
        /// Reason defaults to None, so callers that pass only text still produce a full
        /// {"error":{"message":...,"reason":...}} object.
        /// </summary>
        private byte[] SerializeError(string message, Gardalor.Network.WebSockets.Dto.ErrorReason reason = Gardalor.Network.WebSockets.Dto.ErrorReason.None)
        {
            var contract = new Gardalor.Network.WebSockets.Dto.ErrorResponse
            {
                ErrorParams = new Gardalor.Network.WebSockets.Dto.ErrorParams
                {
                    Message = message,
                    Reason = reason
                }
            };
            return Serialize(contract, options: null);
        }

        private byte[] SerializeSuccess(Gardalor.Network.WebSockets.Dto.SuccessResponse response, JsonSerializerOptions options)
        {
            return Serialize(response, options);
        }

        /// <summary>
        /// Null options make JsonSerializer use its defaults, and the JSON string is then encoded
        /// as UTF-8 bytes for the envelope payload.
        /// </summary>
        private byte[] Serialize(object payload, JsonSerializerOptions options)
        {
            var json = JsonSerializer.Serialize(payload, options);
            var body = Encoding.UTF8.GetBytes(json);

            return body;
        }
    }
}
