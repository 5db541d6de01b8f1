/*
 * Builds the CommandResponse objects sent back to clients. Success replies carry a JSON
 * SuccessResponse, error replies a JSON ErrorResponse with a message and an ErrorReason, and
 * acknowledgements no payload. Every JSON payload passes through SerializeJson, which encodes the
 * JSON text as UTF-8. Replies to a known command reuse its id and type; otherwise a fresh Guid is
 * generated, or the given id is kept with CommandType.None.
 */
using System;
using System.Text;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Newtonsoft.Json;
using Gardalor.Events.Dto;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    public partial class WebSocketResponseFactory : ClientResponder, IAnalyticsLifecycle
    {
        /// <summary>
        /// The caller's settings apply only to this success payload, while error payloads always
        /// use default settings. The code is SuccessData, whereas CreateEmptySuccessMessage uses
        /// Success.
        /// </summary>
        public CommandResponse CreateSuccessMessage(Guid requestId, CommandType commandType, SuccessParams successParams, JsonSerializerSettings settings)
        {
            var response = new SuccessResponse
            {
                SuccessParams = successParams
            };
            var output = SerializeSuccess(response, settings);
            return new CommandResponse(requestId, commandType, MessageCode.SuccessData, output);
        }

        /// <summary>
        /// Echoes the incoming command's request id and type so the client can match the error to
        /// its request; the reason stays ErrorReason.None.
        /// </summary>
        public CommandResponse CreateErrorMessage(string text, BaseClientCommand incomeCommand)
        {
            var output = SerializeError(text);
            var responseCode = MessageCode.Error;
            return new CommandResponse(incomeCommand.RequestId, incomeCommand.CommandType, responseCode, output);
        }

        /// <summary>
        /// With no request to answer, a new Guid is generated, so the client cannot match this
        /// error to an id it sent.
        /// </summary>
        public CommandResponse CreateErrorMessage(string text, CommandType commandType)
        {
            var output = SerializeError(text);
            var responseCode = MessageCode.Error;
            return new CommandResponse(Guid.NewGuid(), commandType, responseCode, output);
        }

        public CommandResponse CreateErrorMessage(Guid commandId, CommandType commandType, string text)
        {
            var output = SerializeError(text);
            var responseCode = MessageCode.Error;

            return new CommandResponse(commandId, commandType, responseCode, output);
        }

        /// <summary>
        /// Uses MessageCode.Closed with no payload. The overloads below differ only in taking the
        /// id and type from a command or from the arguments.
        /// </summary>
        public CommandResponse CreateAcknowledgement()
        {
            return new CommandResponse(Guid.NewGuid(), CommandType.None, MessageCode.Closed);
        }

        /// <summary>
        /// Sets ErrorReason.HttpDenied so clients can tell this refusal apart from plain errors,
        /// which carry ErrorReason.None.
        /// </summary>
        public CommandResponse CreateHttpDeniedMessage()
        {
            var text = "Http connection denied.";
            var output = SerializeError(text, ErrorReason.HttpDenied);
            return new CommandResponse(Guid.NewGuid(), CommandType.None, MessageCode.Error, output);
        }

        public CommandResponse CreateAcknowledgement(BaseClientCommand command)
        {
            return new CommandResponse(command.RequestId, command.CommandType, MessageCode.Closed);
        }

        public CommandResponse CreateAcknowledgement(Guid commandId, CommandType commandType)
        {
            return new CommandResponse(commandId, commandType, MessageCode.Closed);
        }
        
        /// <summary>
        /// The payload is still a JSON SuccessResponse wrapping an empty SuccessParams, written
        /// with default settings, so the client receives a body rather than nothing.
        /// </summary>
        public CommandResponse CreateEmptySuccessMessage(BaseClientCommand commandDto)
        {
            var response = new SuccessResponse
            {
                SuccessParams = new SuccessParams()
            };
            var output = SerializeSuccess(response, null);
            var responseCode = MessageCode.Success;
            return new CommandResponse(commandDto.RequestId, commandDto.CommandType, responseCode, output);
        }

        public CommandResponse CreateStreamNotFoundMessage(Guid commandId, CommandType commandType)
        {
            var text = "Stream not found.";
            var output = SerializeError(text);
            var responseCode = MessageCode.Error;

            return new CommandResponse(commandId, commandType, responseCode, output);
        }

        /// <summary>
        /// This method and the two after it keep the caller's id but send CommandType.None, each
        /// with its own ErrorReason.
        /// </summary>
        public CommandResponse CreateClientConnectionLimitMessage(Guid commandId)
        {
            var text = "Limit of client connection reached.";
            var output = SerializeError(text, ErrorReason.ClientConnectionLimitReachedError);
            return new CommandResponse(commandId, CommandType.None, MessageCode.Error, output);
        }

        public CommandResponse CreateUserBlockedMessage(Guid commandId)
        {
            var text = "User blocked.";
            var output = SerializeError(text, ErrorReason.UserBlocked);
            return new CommandResponse(commandId, CommandType.None, MessageCode.Error, output);
        }

        public CommandResponse CreateAccessForbiddenMessage(Guid commandId)
        {
            var text = "Access forbidden.";
            var output = SerializeError(text, ErrorReason.AccessForbidden);
            return new CommandResponse(commandId, CommandType.None, MessageCode.Error, output);
        }

        /// <summary>
        /// The reason defaults to ErrorReason.None; only the limit, blocked, forbidden and
        /// HTTP-denied messages pass a specific reason.
        /// </summary>
        byte[] SerializeError(string message, ErrorReason errorReason = ErrorReason.None)
        {
            var response = new ErrorResponse
            {
                ErrorParams = new ErrorParams
                {
                    Message = message,
                    Reason = errorReason
                }
            };
            return SerializeJson(response, null);
        }

        byte[] SerializeSuccess(SuccessResponse response, JsonSerializerSettings settings)
        {
            return SerializeJson(response, settings);
        }

        /// <summary>
        /// When settings is null, JsonConvert falls back to its default settings.
        /// </summary>
        byte[] SerializeJson(object value, JsonSerializerSettings settings)
        {
            var json = JsonConvert.SerializeObject(value, settings);
            return Encoding.UTF8.GetBytes(json);
        }
    }
}
