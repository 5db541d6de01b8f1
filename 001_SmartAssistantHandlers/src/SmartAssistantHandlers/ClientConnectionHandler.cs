/*
 * Handles the SubscribeOnPersonNotification command for one client. The constructor reads the user
 * id from the command context. Processing ignores the request text and starts a background task
 * that unbinds that user's channel. ReleaseAsync binds the channel again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Util.TaskUtility;
using MessengerBotCommon;
// 055's WebSocket command framework under the names this file uses
using CommandBinding = ServerCore.CommandHandlerAttribute;
using CommandHandlerBase = ServerCore.CommandProcessor;
using ClientContext = ServerCore.CommandContext;

namespace SmartAssistantHandlers
{
	[CommandBinding(CommandType.SubscribeOnPersonNotification)]
	internal class ClientConnectionHandler : CommandHandlerBase
	{
		private readonly Guid smartAssistantUserId;
		private readonly IChannelBindingService channelBindingService;

		public ClientConnectionHandler(
            ClientContext clientContext,
			IChannelBindingService p_channelBindingService)
		{
			smartAssistantUserId = clientContext.GetSmartAssistantUserId();
			channelBindingService = p_channelBindingService;
		}

		[SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTaskDelay", Justification = "Uses in RequestProcessorViewModel.ProcessCommandsAsync")]
		public async Task ProcessCommandAsync(string request)
		{
			// The task is launched without being awaited, so this method returns at once; the
			// launcher is handed the exception message text.
			TaskLauncher.LaunchTask(SubscribeOnPersonNotification,
                "Exception during task execution");
		}

        public void Initialize()
        {
        }

        private async Task SubscribeOnPersonNotification()
		{
			await channelBindingService.
				UnbindChannel(smartAssistantUserId);
		}

		/// <summary>
		/// This runs the reverse of the command step, calling BindChannel for the same user id
		/// captured at construction.
		/// </summary>
		public async Task ReleaseAsync()
		{
			await channelBindingService.BindChannel(smartAssistantUserId);
		}
	}
}
