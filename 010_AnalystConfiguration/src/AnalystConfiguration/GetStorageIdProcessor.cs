/*
 * Streams the connected storage's ID to the client, boxed as Box<Guid>. The ID is read from the
 * storage connector in both _ValidateRequestSafe and _Initialize, and whichever runs later leaves
 * its value. _PrepareDataForSending wraps the ID, puts it into a one-slot queue exposed as
 * queueReader and marks the work done.
 */
using CommonTools.DataQueue;
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Im;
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
	internal class GetStorageIdProcessor : StreamedRequestProcessor<GetStorageIdRequest, Box<Guid>>
	{
		private readonly IStorageConnector storageConnector;
		private DataQueue<Box<Guid>> queue = new DataQueue<Box<Guid>>(1);
		private bool workDone;
		private Guid storageId;


		public GetStorageIdProcessor(IAppServiceHost serviceHost)
			:
			base()
		{
			storageConnector = serviceHost.StorageConnector();
			// With one queue slot and MaxSentObjects set to one, the response is exactly one boxed
			// ID.
			queueReader = queue;
			MaxSentObjects = 1;
		}


		protected override void _Initialize(GetStorageIdRequest args)
		{
			storageId = storageConnector.GetStorageInfo().StorageId;
		}


		protected override void _PrepareDataForSending(GetStorageIdRequest args)
		{
			Box<Guid> response = new Box<Guid>(storageId);
			queue.Enqueue(response);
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


		protected override Exception _ValidateRequestSafe(GetStorageIdRequest args)
		{
			try
			{
				// Reading the ID here lets a storage failure surface as a returned
				// ConfigStorageException; _Initialize has no such catch.
				storageId = storageConnector.GetStorageInfo().StorageId;
			}
			catch (Exception e)
			{
				return new ConfigStorageException(string.Format("{0}: Error processing a query on the server.", this), e);
			}
			return null;
		}
	}
}
