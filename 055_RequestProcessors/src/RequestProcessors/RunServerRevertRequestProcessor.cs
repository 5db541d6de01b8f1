/*
 * Starts a rollback of an installed server update when an authorized client asks for it.
 * Validation requires that the sender is a super user or has configure rights, and that the
 * controller reports a rollback as possible. Processing then hands the whole rollback to the
 * controller's RunRevert.
 */
#region Usings

using System;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ServerUpdate.Exceptions;
using Gardalor.ServerUpdate.Requests;
using ServerCore;

#endregion

namespace RequestProcessors
{
    /// <summary>
    /// Класс обработки запроса отката установки обновления сервера
    /// </summary>
    [RequestProcessorRegInfo(
        NeedAuth = true,
        NeedConfig = false,
        NeedSameVersion = false,
        NeedLicense = false,
        CanExecuteWhenIncorrectState = true)]
    public class RunServerRevertRequestProcessor : RequestProcessor<RunServerRevertRequest>
    {
        /// <summary>
        /// Checks the credentials carried in each request's AuthInfo.
        /// </summary>
        private readonly IAuthorizator _authorizator;

        private readonly ServerUpdateController _updateController;

         #region Ctor

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RunServerRevertRequestProcessor"/> - 
        /// класса обработки запроса отката установки обновления сервера.
        /// </summary>
        /// <param name="authorizator">Объект аунтефикации.</param>
        /// <param name="usm">Менеджер выполнения обновлений сервера.</param>
        public RunServerRevertRequestProcessor(IAuthorizator authorizator, ServerUpdateController usm)
        {
            _authorizator = authorizator;
            _updateController = usm;
        }

        /// <summary>
        /// <see cref="RequestProcessor{TRequest}.ToString"/>
        /// </summary>
        public override string ToString()
        {
            return "RunServerRevertRequestProcessor";
        }

         #endregion

         #region Public and private methods

        /// <summary>
        /// <see cref="RequestProcessor{TRequest}.ProcessRequestInternal(TRequest)"/>
        /// </summary>
        protected override void ProcessRequestInternal(RunServerRevertRequest request)
        {
            // The rollback itself is run by the controller; the checks that guard it are in
            // _ValidateRequestSafe below.
            _updateController.RunRevert();
        }

        /// <summary>
        /// <see cref="RequestProcessor{TRequest}._ValidateRequestSafe"/>
        /// </summary>
        protected override Exception _ValidateRequestSafe(RunServerRevertRequest request)
        {
            // Either right is enough on its own; a super user does not also need configure rights.
            if (_authorizator.AuthenticateSuperUser(request.AuthInfo) || _authorizator.CanConfigure(request.AuthInfo))
            {
                // An authorized caller gets a ServerUpdateStateException, not an access error,
                // when IsRevertPossible is false.
                return _updateController.GetServerUpdateInfo().IsRevertPossible
                    ? null
                    : new ServerUpdateStateException("The server was not ready for the start of rollback.");
            }

            // Reached only when both checks fail; the anti-flood check runs before the
            // access-denied error is returned.
            CheckAntiFloodWhenIncorrectLoginOrPassword();
            return new ServerAccessDeniedException(GetType().Name);
        }

         #endregion
    }
}
