/*
 * Returns the connected storage's location in a single reply, calling the storage connector's
 * GetStorageInfo on each request.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.Serialization;

namespace AnalystConfiguration
{
	[RequestProcessorRegInfo(
		NeedSameVersion = true, // Только для запросов нормальной версии
		NeedAuth = false,
		NeedConfig = false, // Для обработки запроса не нужен конфиг
		NeedLicense = false, // Для обработки запроса не нужна лицензия
		CanExecuteWhenIncorrectState = false // Этот запрос можно выполнять только когда сервер в правильном состоянии
		)]
	internal class GetStorageLocationProcessor : SingleObjectRequestProcessor<GetStorageLocationRequest, ServerLocation>
	{
		private readonly IStorageConnector storageConnector;


		public GetStorageLocationProcessor(IAppServiceHost serviceHost)
			:
			base()
		{
			storageConnector = serviceHost.StorageConnector();
		}


		protected override ServerLocation ProcessAndGetResult(GetStorageLocationRequest args)
		{
			// There is no exception handling here, so a failure in GetStorageInfo propagates out
			// of ProcessAndGetResult to the base processor.
			return storageConnector.GetStorageInfo().StorageLocation;
		}
	}
}
