/*
 * Handles requests registered under the "api" name with authentication required. It resolves a
 * handler from the URL path and gives it the caller's identity. It also passes a config patch
 * built from the request body against the config loaded at construction, then runs the handler. It
 * sends back either the result or an error response.
 */
using System;
using System.Net;
using ConfigStorage.RequestProcessors;
using JetBrains.Annotations;

namespace AnalystConfiguration {
	[Gardalor.ClientServer.RawRequestProcessorRegInfo(
	RequestName = "api",
	RequestProcessorType = typeof(RestApiRequestProcessor),
	NeedAuth = true
	)]
	internal class RestApiRequestProcessor : EventUtilities.RestProcessorBase {
		private static readonly AccessRules.Logger Log = AppEnvironment.ErrorLog.GetLogger("RestApi");

		private readonly Gardalor.Config.CommonConfig _commonConfig;
		private readonly AppEnvironment.ConfigRequestContext _requestContext;
		private readonly EventUtilities.ConfigPatchBuilder _patchBuilder;

		public RestApiRequestProcessor([NotNull] AppEnvironment.ConfigRequestContext requestContext,
								  IAppServiceHost serviceHost)
			: base(Log, true) {
			_requestContext = requestContext;
			// Loaded once per processor; patches are built against this snapshot.
			_commonConfig = serviceHost.VideowallConfigStore().GetConfig();
			_patchBuilder = new EventUtilities.ConfigPatchBuilder();
		}

		public override void ProcessRequest() {
			object restResponse;
			try {
				Log.Info($"Start ({GetHttpRequest().GetMethod()} | {GetHttpRequest().GetRawUrl()})");

				var absolutePath = GetHttpRequest().GetUrl().AbsolutePath;

				var handler = ResolveHandler(_requestContext, absolutePath);
				handler.SetIdentity(new EventUtilities.UserIdentity(GetAuthInfo()));
				var rawResponse = _patchBuilder.Build(ReadRequestBody(), _commonConfig);
				handler.SetPatch(rawResponse);

				restResponse = ExecuteHandler(handler);
			} catch (Gardalor.ConfigProviding.ConfigStorageConfigurationSaveException e) {
				var message = $"Concurrent config modification is detected ({GetHttpRequest().GetMethod()} | {GetHttpRequest().GetRawUrl()})";
				// A config storage save failure becomes 409 Conflict; every other exception goes
				// through the generic exception response.
				restResponse = CreateErrorResponse(HttpStatusCode.Conflict, message, e, true);
			} catch (Exception e) {
				restResponse = CreateExceptionResponse(e);
			}

			SendResponse(restResponse);
		}

	}
}
