/*
 * Builds CommandResponse objects that reply to client commands. Success replies carry a request id
 * and a command type, plus either typed data or SuccessParams; SuccessParams replies also take
 * caller-supplied JSON serializer options. Error replies pair a message with a client command, a
 * command type, or an explicit request id. Named builders cover forbidden, HTTP-denied, missing
 * media stream, connection limit, blocked user and access-forbidden cases, several of which match
 * ErrorReason values.
 */
using System;
using System.Text.Json;

namespace ArchiveEpisodesAgent.WebSockets
{
    public interface ICommandResponseFactory
    {
        #region Create command success answer

        CommandResponse CreateSuccessWithParams<TParams>(
            Guid requestId,
            CommandType commandType,
            TParams responseParams);

        CommandResponse CreateSuccess(
            Guid requestId,
            CommandType commandType,
            SuccessParams successParams,
            JsonSerializerOptions serializerSettings);

        CommandResponse CreateError(
            string errorMessage,
            BaseClientCommand clientCommand);

        CommandResponse CreateError(
            string errorMessage,
            CommandType commandType);

        CommandResponse CreateError(
            Guid requestId,
            CommandType commandType,
            string errorMessage);

        /// <summary>
        /// This overload and CreateHttpDeniedError take no request id or command, unlike the other
        /// error builders.
        /// </summary>
        CommandResponse CreateForbiddenError();

        CommandResponse CreateHttpDeniedError();

        CommandResponse CreateForbiddenError(BaseClientCommand clientCommand);

        CommandResponse CreateForbiddenError(
            Guid requestId,
            CommandType commandType);

        CommandResponse CreateSuccessWithEmptyBody(
            BaseClientCommand clientCommand);

        CommandResponse CreateMediaStreamNotFoundError(
            Guid cameraRequestStreamId,
            CommandType commandType);

        CommandResponse CreateConnectionLimitReachedError(Guid requestId);

        CommandResponse CreateUserBlockedError(Guid requestId);

        CommandResponse CreateAccessForbiddenError(Guid requestId);

        #endregion
    }
}
