/*
 * Streams one CommonConfigInfo holding the single-server config's revision IDs and timestamp.
 * _ValidateRequestSafe reads the config and stores the info. _PrepareDataForSending later puts it
 * into a one-slot queue and sets the done flag, and the base class reads the queue through
 * queueReader. _Release drops the queue.
 */
using CommonTools.DataQueue;
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;


namespace AnalystConfiguration
{
	[RequestProcessorRegInfo(
		NeedSameVersion = true, // Только для запросов нормальной версии
		NeedAuth = false,
		NeedConfig = false, // Для обработки запроса не нужен конфиг
		NeedLicense = false, // Для обработки запроса не нужна лицензия
		CanExecuteWhenIncorrectState = false // Этот запрос можно выполнять только когда сервер в правильном состоянии
		)]
	internal class GetSingleServerCommonConfigInfoProcessor : StreamedRequestProcessor<GetSingleServerCommonConfigInfoRequest, CommonConfigInfo>
	{
		private readonly ISingleServerConfigReader configReader;
		private DataQueue<CommonConfigInfo> queue = new DataQueue<CommonConfigInfo>(1);
		private bool workDone;
		private CommonConfigInfo configInfo;


		public GetSingleServerCommonConfigInfoProcessor(ISingleServerConfigReader configReader)
			:
			base()
		{
			this.configReader = configReader;
			// Exposing the queue to the base class and capping sends at one makes the single
			// enqueued object the whole response.
			queueReader = queue;
			MaxSentObjects = 1;
		}


		protected override void _Initialize(GetSingleServerCommonConfigInfoRequest args)
		{

		}


		protected override void _PrepareDataForSending(GetSingleServerCommonConfigInfoRequest args)
		{
			// This relies on validation having stored configInfo first. If no config existed,
			// configInfo is still null, and null is what gets enqueued.
			queue.Enqueue(configInfo);
			workDone = true;
		}


		protected override bool _WorkDone
		{
			get { return workDone; }
		}


		protected override void _Release()
		{
			queue = null;
		}


		protected override Exception _ValidateRequestSafe(GetSingleServerCommonConfigInfoRequest args)
		{
			try
			{
				SingleServerConfig config = configReader.TryGetSingleServerConfig();

				if (config == null)
				{
					// null, т.к. без ошибки пустой ответ тоже пойдёт
					return null;
				}

				configInfo = new CommonConfigInfo(config.Config.RevId, config.Config.PrevRevId, config.Config.TimeStamp);
			}
			catch (Exception e)
			{
				return new ConfigStorageException(string.Format("{0}: Error processing a query on the server.", this), e);
			}
			return null;
		}
	}
}
