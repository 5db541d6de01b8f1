/*
 * Declares the outbound side of the WebSocket link: a transport that sends command envelopes or
 * raw bytes and closes with a status and description, and a factory that builds command envelopes
 * from typed parameters, raw JSON, or just an identifier and command type.
 */
using System;
using System.Net.WebSockets;
using System.Text.Json;
using System.Threading.Tasks;
using ArchiveEpisodesAgent.WebSockets;

namespace AgentCore
{
    public interface IWebSocketTransport
    {
        Task SendMessageAsync(CommandEnvelope message);

        Task SendBinaryAsync(byte[] data);

        Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription);
    }

    public interface IMessageFactory
    {
        /// <summary>
        /// Generic over the parameter type, so any parameter object can be wrapped without a
        /// dedicated factory method.
        /// </summary>
        CommandEnvelope CreateMessage2<TParams>(Guid commandId, CommandType commandType, TParams parameters);

        /// <summary>
        /// Unlike the generic overload, the caller passes serializer options explicitly here.
        /// </summary>
        CommandEnvelope CreateSuccessMessage(Guid commandId, CommandType commandType, SuccessParams successParams, JsonSerializerOptions options);

        /// <summary>
        /// The three ComposeCommand overloads take ready JSON and differ only in where the
        /// identifier and type come from: a command object, a bare type, or explicit arguments.
        /// </summary>
        CommandEnvelope ComposeCommand(string json, BaseClientCommand command);

        CommandEnvelope ComposeCommand(string json, CommandType commandType);

        CommandEnvelope ComposeCommand(Guid commandId, CommandType commandType, string json);

        CommandEnvelope CreateEmptyMessage();

        CommandEnvelope CreateAckMessage();

        CommandEnvelope CreateClientCommandMessage(BaseClientCommand command);

        CommandEnvelope CreateTypedMessage(Guid commandId, CommandType commandType);

        CommandEnvelope CreateResponseMessage(BaseClientCommand command);

        CommandEnvelope CreateRequestMessage(Guid commandId, CommandType commandType);

        CommandEnvelope CreateCancelMessage(Guid commandId);

        CommandEnvelope CreateStatusMessage(Guid commandId);

        CommandEnvelope CreateCloseMessage(Guid commandId);
    }
}
