/*
 * Handles an emergency storage request by authorizing the caller itself. It then asks a remote
 * storage, reached through the request's new server URLs, to remove the server with the request's
 * new storage ID. All the work runs inside _ValidateRequestSafe, and ProcessRequestInternal does
 * nothing. Failed authorization and blocked users leave as thrown exceptions, while denied access
 * and other errors come back as returned exceptions.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;


namespace AnalystConfiguration
{
	[RequestProcessorRegInfo(
		NeedSameVersion = true, // Только для запросов нормальной версии
		NeedAuth = false, // Авторизация требуется, но процессор требует отдельно проверки
		NeedConfig = false, // Для обработки запроса не нужен конфиг
		NeedLicense = false, // Для обработки запроса не нужна лицензия
		CanExecuteWhenIncorrectState = false // Этот запрос можно выполнять только когда сервер в правильном состоянии
		)]
	internal class EmergencyCreateStorageProcessor : RequestProcessor<EmergencyCreateStorageRequest>
	{
		private readonly ISingleServerConfigReader configReader;


		public EmergencyCreateStorageProcessor(ISingleServerConfigReader configReader)
			:
			base()
		{
			this.configReader = configReader;
		}


		protected override Exception _ValidateRequestSafe(EmergencyCreateStorageRequest args)
		{
			try
			{
				var user = configReader.TryGetSingleServerConfig().Config.GetAuthorizedUser(args.AuthInfo);
				if (user == null)
				{
					// An unknown user first runs CheckAntiFloodWhenIncorrectLoginOrPassword, and
					// only then is the authorization exception thrown.
					CheckAntiFloodWhenIncorrectLoginOrPassword();
					throw new ConfigStorageAuthException(string.Format("{0}: Incorrect authorization on the repository.", this));
				}
				if (user.IsBlocked)
				{
					throw new ServerUserBlockedException(string.Format("{0}: The user is blocked.", this)); // Возвращать ошибку в этом случае нельзя, т.к. при обработке исключений проверяется тип исключения.
				}
				// Only members of an admin group get past this point; others receive an
				// access-denied exception as the validation result.
				if (!user.Group.IsAdmin)
					return new ServerAccessDeniedException("Only admins have access to changing main server");
				var serverRequest = new RemoteStorageClient(args.NewServerUrls, args.AuthInfo, 60 * 1000);
				serverRequest.RemoveServer(args.NewStorageId);
			}
			catch (Exception e)
			{
				// These two exception types are rethrown unchanged. Any other failure, including
				// one from the remote call, is wrapped and returned.
				if (e is ConfigStorageAuthException || e is ServerUserBlockedException)
					throw;
				return new ConfigStorageException(string.Format("{0}: Error processing a query on the server.", this), e);
			}
			return null;
		}


		protected override void ProcessRequestInternal(EmergencyCreateStorageRequest args)
		{
		}
	}
}
