/*
 * Receives a server update package from a client as a file push and ties each stage of the
 * transfer to the state held by ServerUpdateController. The inherited transfer logic writes into
 * the package directory that the controller reports. The receive hooks move the state to
 * DownloadingPackage, then to PackageReceived on success, or back to Idle on cancel or abort.
 * Uploads are refused while an install or a rollback is running.
 */
#region Usings

using System;
using System.IO;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ServerUpdate;
using Gardalor.ServerUpdate.Exceptions;
using Gardalor.ServerUpdate.Requests;
using ServerCore;

#endregion

namespace RequestProcessors
{
    /// <summary>
    /// Класс обработки запроса записи пакета файлов обновлений сервера
    /// </summary>
    [RequestProcessorRegInfo(
        NeedAuth = true,
        NeedConfig = false,
        NeedSameVersion = false,
        NeedLicense = false,
        CanExecuteWhenIncorrectState = true)]
    public sealed class PushServerUpdatePacketRequestProcessor : PushFileRequestProcessor<PushServerUpdatePacketRequest>
    {
        /// <summary>
        /// Holds the update state that this processor reads in validation and changes in every
        /// receive hook.
        /// </summary>
        private readonly ServerUpdateController _updateController;

        /// <summary>
        /// Read once in the constructor, so a later change of the controller's package directory is
        /// not seen by this instance.
        /// </summary>
        private readonly string _targetDirectoryPath;

        /// <summary>
        /// <see cref="PushFileRequestProcessor{TRequest}.TargetDirectoryPath" />
        /// </summary>
        protected override string TargetDirectoryPath => _targetDirectoryPath;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PushServerUpdatePacketRequestProcessor"/> - класса обработки запроса 
        /// записи пакета файлов обновлений сервера.
        /// </summary>
        /// <param name="auth">Объект аунтефикации.</param>
        /// <param name="usm">Менеджер выполнения обновлений сервера.</param>
        /// <param name="filesProvider">Провайдер путей к файлам досягаемости.</param>
        /// <exception cref="ArgumentNullException">argError</exception>
        public PushServerUpdatePacketRequestProcessor(IAuthorizator auth, ServerUpdateController usm, RequestContext filesProvider) : base(auth, filesProvider)
        {
            // Inherited limit on the wait for the next packet of the push: 15000 ms, that is 15
            // seconds.
            WaitNextPacketTimeoutMs = 15000;
            _updateController = usm;
            _targetDirectoryPath = usm.GetPackageDirectoryPath();
        }

        /// <summary>
        /// <see cref="object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            return "PushServerUpdatePacketRequestProcessor";
        }

        /// <summary>
        /// Действия, выполняемые перед началом записи файлов с сервера.
        /// </summary>
        protected override void BeforeReceiveStarted()
        {
            // The state is set before the old directory is removed, so code that checks the
            // controller already sees a download in progress during the delete.
            _updateController.SetState(ServerUpdateStates.DownloadingPackage);
            if (Directory.Exists(TargetDirectoryPath))
            {
                // The recursive delete clears any earlier package so files of the new push are not
                // mixed with leftovers; a missing directory is skipped because Directory.Delete
                // would throw on it.
                Directory.Delete(TargetDirectoryPath, true);
            }
        }

        /// <inheritdoc />
        protected override void AfterReceiveFinished()
        {
            // PackageReceived is the only state in which RunServerUpdateRequestProcessor accepts
            // an install request.
            _updateController.SetState(ServerUpdateStates.PackageReceived);
        }

        /// <inheritdoc />
        protected override void AfterReceiveCancelled()
        {
            _updateController.SetState(ServerUpdateStates.Idle);
        }

        /// <inheritdoc />
        protected override void AfterReceiveAborted()
        {
            _updateController.SetState(ServerUpdateStates.Idle);
        }

        /// <inheritdoc />
        protected override Exception _ValidateRequestSafe(PushServerUpdatePacketRequest request)
        {
            Exception baseError = base._ValidateRequestSafe(request);
            if (baseError != null)
            {
                return baseError;
            }

            // Only Installing and RevertingInstall block a push; any other state, including one
            // where a package is already received, lets a new upload replace it.
            return _updateController.GetState() == ServerUpdateStates.Installing ||
                   _updateController.GetState() == ServerUpdateStates.RevertingInstall
                ? new ServerUpdateStateException("The server was not ready for downloading the server update package.")
                : null;
        }
    }
}
