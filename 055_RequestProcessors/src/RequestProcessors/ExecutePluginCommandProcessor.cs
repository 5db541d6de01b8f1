/*
 * Runs a plug-in command for a client. The command's payload bytes are deserialized into an object
 * and passed, with the first channel id and the plug-in id, to the executor. The executor's result
 * is serialized back as the body of a success response. Deserialization failures are wrapped in a
 * GardalorException, and any exception ends as an error response carrying its message.
 */
using Gardalor;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.RealTimeFrameProviding;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace RequestProcessors
{
	[ServerCore.CommandHandlerAttribute(CommandType.ExecutePluginCommand)]
	internal class ExecutePluginCommandProcessor : BaseCommandProcessor<ExecutePluginCommandCommand>
	{
		// The server's plug-in commands (as the typed ExecutePluginCommandRequest's): the channel's analyst of the id, else its function.
		private readonly ServerCore.PluginCommandExecutor analyticsServerClient;
		public ExecutePluginCommandProcessor(ServerCore.CommandContext connectionController,
			ServerCore.ClientResponder commandResponseFactory,
			ServerCore.PluginCommandExecutor analyticsServerClient)
			: base(connectionController, commandResponseFactory) => this.analyticsServerClient = analyticsServerClient;

        protected override async Task ProcessCommandAsync(ExecutePluginCommandCommand c)
		{
			try
			{
                // The executor's return value, including null, is serialized as is and sent with
                // MessageCode.Success.
                byte[] responseBytes = StreamBuffers.BinarySerializer.Serialize(ExecutePluginCommand(c));
                ServerCore.CommandResponse result = new ServerCore.CommandResponse(c.RequestId, CommandType.ExecutePluginCommand, MessageCode.Success, responseBytes);
				await ConnectionController.SendAsync(result);
			}
			catch (Exception ex)
			{
                ServerCore.CommandResponse result = CommandResponseFactory.CreateError(ex.Message, c);
				await ConnectionController.SendAsync(result);
			}
		}

		private object ExecutePluginCommand(ExecutePluginCommandCommand c)
		{
			PluginCommand command = c.PluginCommand;
			object objectFromBytes;

			try
			{
				using (MemoryStream stream = new MemoryStream(command.ObjectBytes))
				{
					objectFromBytes = StreamBuffers.BinarySerializer.Deserialize<object>(stream);
				}
			}
			catch (Exception ex)
			{
				throw new GardalorException("Failed to descess the object of the plug-in team", ex);
			}

			// A payload that deserializes to null skips the executor, so the client gets a success
			// response whose body is the serialized null.
			if (objectFromBytes == null)
			{
				return null;
			}

			// Only the first channel id is used. An empty ChannelIds makes First throw, which
			// ProcessCommandAsync turns into an error response.
			return analyticsServerClient.ExecuteCommand(command.ChannelIds.First(), command.PluginId, objectFromBytes);

		}
	}
}
