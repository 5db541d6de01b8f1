/*
 * Starts installation of a received server update package and pauses the watchdog resource session
 * around it. Validation accepts only super users or users with configure rights, and only while
 * the controller state is PackageReceived. Processing first disconnects the watchdog, waiting up
 * to 30 seconds, and then runs the update. If RunUpdate throws, the watchdog is reconnected in the
 * background and the exception is passed on. On success this class leaves the watchdog
 * disconnected.
 */
#region Usings

using System;
using System.Threading.Tasks;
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
    /// Класс обработки запроса запуска установки обновления сервера
    /// </summary>
    [RequestProcessorRegInfo(
        NeedAuth = true,
        NeedConfig = false,
        NeedSameVersion = false,
        NeedLicense = false,
        CanExecuteWhenIncorrectState = true)]
    public class RunServerUpdateRequestProcessor : RequestProcessor<RunServerUpdateRequest>
    {
        private readonly IAuthorizator _authorizator;

        private readonly ServerUpdateController _updateController;

        private readonly IResourceSession _watchdog;

         #region Ctor
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RunServerUpdateRequestProcessor"/> - 
        /// класса обработки запроса запуска установки обновления сервера.
        /// </summary>
        /// <param name="authorizator">Объект аунтефикации.</param>
        /// <param name="usm">Менеджер выполнения обновлений сервера.</param>
        /// <param name="watchdog">Фоновый процесс контроля состояния разных объектов</param>
        public RunServerUpdateRequestProcessor(IAuthorizator authorizator, ServerUpdateController usm, IResourceSession watchdog)
        {
            _authorizator = authorizator;
            _updateController = usm;
            _watchdog = watchdog;
        }

        /// <summary>
        /// <see cref="object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            return "RunServerUpdateRequestProcessor";
        }

         #endregion

         #region Public and private methods

        /// <summary>
        /// <see cref="RequestProcessor{TRequest}.ProcessRequestInternal(TRequest)"/>
        /// </summary>
        protected override void ProcessRequestInternal(RunServerUpdateRequest request)
        {
            // The watchdog is disconnected before RunUpdate starts; a failed or slow disconnect is
            // only logged, so the update still runs.
            StopWatchdog();
            try
            {
                _updateController.RunUpdate();
            }
            catch (Exception)
            {
                // The restart runs on the thread pool and is not awaited, so the original
                // exception is rethrown at once, and throw; keeps its stack trace.
                RestartWatchdog();
                throw;
            }
        }

        private void StopWatchdog()
        {
            try
            {
                // Wait returns false after 30000 ms without throwing, so a hanging disconnect
                // delays the update by at most 30 seconds.
                int stopTimeoutMs = 30000;
                _watchdog.DisconnectAsync().Wait(stopTimeoutMs);
            }
            catch (Exception exception)
            {
                // Errors, including the AggregateException that Wait raises for a faulted task,
                // are logged and not rethrown.
                LoggerFactory.GetLogger("Watchdog").Error(exception, "Error occurred while stop watchdog before update server in " + ToString());
            }
        }

        private void RestartWatchdog()
        {
            Task.Run(StartWatchdogAsync);
        }

        /// <summary>
        /// <see cref="RequestProcessor{TRequest}._ValidateRequestSafe"/>
        /// </summary>
        protected override Exception _ValidateRequestSafe(RunServerUpdateRequest request)
        {
            if (_authorizator.AuthenticateSuperUser(request.AuthInfo) || _authorizator.CanConfigure(request.AuthInfo))
            {
                // PackageReceived is set by PushServerUpdatePacketRequestProcessor when an upload
                // finishes, so an install needs a completed push first.
                return _updateController.GetState() == ServerUpdateStates.PackageReceived
                    ? null
                    : new ServerUpdateStateException("The server was not ready to start the server update package");
            }

            // Reached only when neither right is granted; the anti-flood check runs before the
            // access error is returned.
            CheckAntiFloodWhenIncorrectLoginOrPassword();
            return new ServerAccessDeniedException(GetType().Name);
        }

        private async Task StartWatchdogAsync()
        {
            try
            {
                // Connect errors are caught here because no caller awaits this task, so an
                // exception escaping it would go unobserved.
                await _watchdog.ConnectAsync();
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger("Watchdog").Error(exception, "Error occurred while start watchdog after update server in " + ToString());
            }
        }
        #endregion
    }
}
