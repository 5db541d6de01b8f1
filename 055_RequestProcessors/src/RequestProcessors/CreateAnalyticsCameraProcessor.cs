/*
 * Handles a client command that registers a camera for video analytics. It first rejects the
 * command and closes the connection when this host is not an analytics server. It then asks the
 * cloud client whether the caller may use the camera's analytic modules, and on success registers
 * the camera and replies with a success response. The registered camera id is kept in a field so
 * that ReleaseAsync removes that same camera from the registry when the processor is released. Any
 * exception during processing is logged and returned to the client as an error response, without
 * closing the connection.
 */
using Gardalor;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.VideoAnalyticsServer;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace RequestProcessors
{
	[ServerCore.CommandHandlerAttribute(CommandType.CreateVideoAnalyticsServerCamera)]
	internal class CreateAnalyticsCameraProcessor : BaseCommandProcessor<CreateVideoAnalyticsServerCameraCommand>
	{
		private readonly ServerCore.CloudServerClient analyticsClient;
        private readonly ServerCore.ApiClientFactory userGroupRightsProvider;

        private readonly IAnalyticsCameraRegistry cameraRegistry;

        /// <summary>
        /// Stays empty until registration completes. ReleaseAsync reads empty as nothing to remove,
        /// so a rejected or failed command leaves no cleanup.
        /// </summary>
        private Guid registeredCameraId = Guid.Empty;
				
		public CreateAnalyticsCameraProcessor(
            ServerCore.CommandContext connectionController,
            ServerCore.ClientResponder commandResponseFactory,
			ServerCore.CloudServerClient analyticsClient,
            ServerCore.ApiClientFactory userGroupRightsProvider,
            IAnalyticsCameraRegistry serverIdExposer) : base(connectionController, commandResponseFactory)
		{
			this.analyticsClient = analyticsClient;
			this.userGroupRightsProvider = userGroupRightsProvider;
			cameraRegistry = serverIdExposer;
		}

        protected override async Task ProcessCommandAsync(CreateVideoAnalyticsServerCameraCommand c)
		{
			try
			{
                // The server-role check runs before the access check, so a non-analytics host
                // never contacts the cloud client. Its rejection closes the socket with
                // InvalidMessageType.
                if (!userGroupRightsProvider.IsAnalyticsServer())
                {
                    await SendRejectionAsync("Attempt to create camera on archive server", WebSocketCloseStatus.InvalidMessageType, c);
                    return;
                }

                AuthInfo authInfo = ConnectionController.GetAuthInfo();
                bool hasAccess = await CheckAccessAsync(c.CameraInfo, authInfo);
                
                if (false == hasAccess)
                {
                    await SendRejectionAsync("Access denied", WebSocketCloseStatus.PolicyViolation, c);
                    return;
                }
                var cameraId = c.CameraInfo.CameraId;
				await cameraRegistry.RegisterCameraAsync(c.CameraInfo);
				// Set only after RegisterCameraAsync returns, so if registration throws, release
				// will not try to remove a camera that was never added.
				registeredCameraId = cameraId;

				var result = CommandResponseFactory.CreateSuccess(c);

				await ConnectionController.SendAsync(result);
				cameraId = default(Guid);
			}
			catch (Exception ex)
			{
				AnalyticsLoggers.analyticsServerLog.LogError(ex, "Error adding cameras to an analytics server.(F1DF3CB6-6700-4D2F-8071-6B753AEA38F2)");
				var result = CommandResponseFactory.CreateError(ex.Message, c);
				await ConnectionController.SendAsync(result);
			}
		}
        public override async Task ReleaseAsync()
		{
			// Removal is skipped on non-analytics hosts, matching the rejection at the start of
			// processing.
			if (userGroupRightsProvider.IsAnalyticsServer() == true)
			{
				if (registeredCameraId != Guid.Empty)
					await cameraRegistry.RemoveCameraAsync(registeredCameraId);
			}
		}
		/// <summary>
		/// Sends the error response before closing, because the client could not receive it after
		/// the close. The error is built from the command type rather than the whole command.
		/// </summary>
		private async Task SendRejectionAsync(string message, WebSocketCloseStatus closeStatus, BaseClientCommand clientCommand)
		{
			var command = CommandResponseFactory.CreateError(message, clientCommand.CommandType);

            AnalyticsLoggers.analyticsServerLog.LogWarning(message);
			await ConnectionController.SendAsync(command);
			await ConnectionController.CloseAsync(closeStatus, message);
		}
		
		/// <summary>
		/// Allow adding cameras to server
		/// </summary>
		private async Task<bool> CheckAccessAsync(AnalyticsCameraInfo cameraInfo, AuthInfo authInfo)
		{
            // The request carries the camera id and the keys of AnalystsSettings as module ids.
            // For example, settings keyed by two modules yield a two-item list that is checked in
            // one call.
            ServerCore.CameraRegistrationRequest connectedCameraInfo = new ServerCore.CameraRegistrationRequest
            {
                CameraId = cameraInfo.CameraId,
				AnalyticModuleIds = cameraInfo.AnalystsSettings.Keys.ToList(),
            };

			return await analyticsClient.CheckCameraAccessAsync(connectedCameraInfo, authInfo);
		}
	}
}
