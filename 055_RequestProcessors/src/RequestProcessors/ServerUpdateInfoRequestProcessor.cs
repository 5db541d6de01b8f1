/*
 * Answers a request for the state of a server update by streaming a single ServerUpdateInfo
 * object. Validation first applies the base checks and then requires that the request's product
 * type name matches this server's, ignoring case. When data is prepared, the info is read from the
 * reader and placed in a one-slot queue that the base class reads from, and the work is marked
 * done. Release drops the queue.
 */
#region Usings

using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ServerUpdate;
using Gardalor.ServerUpdate.Exceptions;
using Gardalor.ServerUpdate.Requests;
using ServerCore;

using ApplicationInfo = ServerCore.ApplicationInfo;
#endregion

namespace RequestProcessors
{
    /// <summary>
    /// Класс обработки запроса получения информации о состоянии выполнения установки обновления сервера
    /// </summary>
    [RequestProcessorRegInfo(
        NeedAuth = true,
        NeedConfig = false,
        NeedSameVersion = false,
        NeedLicense = false,
        CanExecuteWhenIncorrectState = true)]
    internal class ServerUpdateInfoRequestProcessor : StreamedRequestProcessor<GetServerUpdateInfoRequest, ServerUpdateInfo>
    {
        private readonly ServerUpdateInfoReader _serverUpdateInfoReader;

        /// <summary>
        /// Assigned to the inherited queueReader in the constructor, so items enqueued here are the
        /// ones the base class streams to the client.
        /// </summary>
        private DataQueue<ServerUpdateInfo> _queue;

        /// <summary>
        /// Reported through _WorkDone once the only object has been enqueued.
        /// </summary>
        private bool _workDone;

         #region Ctor

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ServerUpdateInfoRequestProcessor"/> - 
        /// класса обработки запроса получения информации о состоянии выполнения установки обновления сервера.
        /// </summary>
        /// <param name="serverUpdateInfoReader">Читатель файла информации о состоянии обновлений сервера.</param>
        /// <exception cref="System.ArgumentNullException">Issue when serverUpdateInfoReader is null reference</exception>
        public ServerUpdateInfoRequestProcessor(ServerUpdateInfoReader serverUpdateInfoReader)
        {
            _queue = new DataQueue<ServerUpdateInfo>(1, false);
            _serverUpdateInfoReader = serverUpdateInfoReader;
            // A null reader throws ArgumentNullException here, before the queue is handed to the
            // base class.
            if (serverUpdateInfoReader == null)
            {
                throw new ArgumentNullException("serverUpdateInfoReader");
            }

            queueReader = _queue;
            // A queue capacity of 1 and this limit of 1 match the single object produced for each
            // request.
            MaxSentObjects = 1;
        }

        /// <summary>
        /// <see cref="object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            return "ServerInfoRequestProcessor";
        }

         #endregion

         #region Public and private methods

        /// <summary>
        /// <see cref="StreamedRequestProcessor{TRequest,TObject}._Initialize"/>
        /// </summary>
        protected override void _Initialize(GetServerUpdateInfoRequest request)
        { 
        }

        /// <inheritdoc />
        protected override void _PrepareDataForSending(GetServerUpdateInfoRequest request)
        {
            // The info is read again for each request, so the client gets the state as it is at
            // that moment.
            ServerUpdateInfo info = _serverUpdateInfoReader.GetServerUpdateInfo();
            _queue.Enqueue(info);
            _workDone = true;
        }

        /// <inheritdoc />
        protected override bool _WorkDone => _workDone;

        /// <inheritdoc />
        protected override void _Release()
        {
            _queue = null;
        }

        /// <inheritdoc />
        protected override Exception _ValidateRequestSafe(GetServerUpdateInfoRequest request)
        {
            Exception baseError = base._ValidateRequestSafe(request);
            if (baseError != null)
            {
                return baseError;
            }

            // Both names are lowered with the invariant culture, so "Server" and "SERVER" compare
            // equal, while any other spelling does not.
            string serverProductType = ApplicationInfo.GetInstance().GetProductTypeName().ToLowerInvariant();
            string initiatorProductType = request.ProductTypeName.ToLowerInvariant();
            if (serverProductType != initiatorProductType)
            {
                // A mismatch throws here instead of being returned as an error the way the base
                // check's result is.
                throw new ServerUpdateException($"Not a sure type of product." +
                                                $"The initiator has a type of product {initiatorProductType}, end server - {serverProductType}.");
            }

            return null;
        }
         #endregion
    }
}
