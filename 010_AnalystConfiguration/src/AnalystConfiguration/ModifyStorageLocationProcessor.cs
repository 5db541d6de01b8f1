/*
 * Points the server at a new configuration storage. Inside _ValidateRequestSafe it builds a
 * StorageInfo from the request's super-user credentials, location and storage ID. It logs the
 * initiator and the resulting URL, then connects the storage connector with the caller's
 * credentials. ProcessRequestInternal does nothing. If the storage ends up disabled, every server
 * known to the config observer is cleared.
 */
using System;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.Config;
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
	internal class ModifyStorageLocationProcessor : RequestProcessor<ModifyStorageLocationRequest>
	{
		private readonly IVideowallServerContext serverContext;
		private readonly IStorageConnector storageConnector;


		public ModifyStorageLocationProcessor(IAppServiceHost serviceHost, IVideowallServerContext serverContext)
			:
			base()
		{
			this.serverContext = serverContext;
			storageConnector = serviceHost.StorageConnector();
		}


		protected override void ProcessRequestInternal(ModifyStorageLocationRequest args)
		{

		}


		protected override Exception _ValidateRequestSafe(ModifyStorageLocationRequest args)
		{
			try
			{
				try
				{
					var storageInfo = new ConfigStorage.StorageProviding.StorageInfo(args.StorageSuperAuthInfo, args.StorageLocation, args.StorageId);
					StorageLoggers.ServerLogger().Information("ModifyStorageLocation from ModifyStorageLocationRequestProcessor " + args.InitiatorName + " : " + storageInfo.StorageUrl);
					storageConnector.ConnectStorage(args.AuthInfo, storageInfo);
					if (!storageConnector.IsStorageEnabled())
						serverContext.ConfigObserver().ClearAllServers();
				}
				catch (ConfigStorageAuthException)
				{
					CheckAntiFloodWhenIncorrectLoginOrPassword();
					throw;
				}
			}
			catch (Exception e)
			{
				return new ConfigStorageException(string.Format("{0}: Errors when processing a query on the server.", this), e);
			}
			return null;
		}
	}
}
