/*
 * Streams the connected storage's URL as a single string. _ValidateRequestSafe reads the URL from
 * the storage connector and keeps it, turning any failure into a returned ConfigStorageException.
 * _PrepareDataForSending then puts it into a one-slot queue that the base class reads through
 * queueReader and marks the work done. That step therefore depends on validation having run first.
 */
using CommonTools.DataQueue;
using System;
using Gardalor;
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
	internal class GetStorageUrlProcessor : StreamedRequestProcessor<GetStorageUrlRequest, String>
	{
		private readonly IStorageConnector storageConnector;
		private DataQueue<String> queue = new DataQueue<String>(1);
		private bool workDone;
		private String storageUrl;


		public GetStorageUrlProcessor(IAppServiceHost serviceHost)
			:
			base()
		{
			storageConnector = serviceHost.StorageConnector();
			queueReader = queue;
			MaxSentObjects = 1;
		}


		/// <summary>
		/// Nothing is set up here because the URL is fetched in _ValidateRequestSafe.
		/// </summary>
		protected override void _Initialize(GetStorageUrlRequest args)
		{

		}


		protected override void _PrepareDataForSending(GetStorageUrlRequest args)
		{
			queue.Enqueue(storageUrl);
			workDone = true;
		}


		protected override bool _WorkDone
		{
			get { return workDone; }
		}


		protected override void _Release()
		{
			// Dropping the queue after the single reply ends this processor's use of it.
			queue = null;
		}


		protected override Exception _ValidateRequestSafe(GetStorageUrlRequest args)
		{
			try
			{
				storageUrl = storageConnector.GetStorageInfo().StorageUrl;
			}
			catch (Exception e)
			{
				return new ConfigStorageException(string.Format("{0}: Error processing a query on the server.", this), e);
			}

			return null;
		}
	}
}
