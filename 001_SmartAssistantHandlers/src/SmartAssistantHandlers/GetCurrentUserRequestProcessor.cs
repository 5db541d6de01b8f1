/*
 * Builds the payload for the parameterless current-user request. It looks up the authenticated
 * account through the injected authorizator, using the auth info of the current request. It then
 * copies that account into the transfer User type and wraps it with an OK code and an empty error
 * message. Any failure is logged together with the requesting user name and rethrown unchanged.
 */
using System;
using System.Threading.Tasks;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;
using MessengerBotIntegration.SmartAssistant.Types;
using Gardalor.ActiveDirectory;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using System.Net;

namespace SmartAssistantHandlers
{
    class GetCurrentUserRequestProcessor : ParameterlessRequestHandler<PayloadWrapper<User>>
    {
        private readonly Gardalor.Config.IAuthorizator m_authorizator;
        private readonly EventAttachments.ErrorLogger m_logger = ServiceNames.Diagnostics2;

        public GetCurrentUserRequestProcessor(ISmartAssistantClient client, SmartAssistantRequest request, Gardalor.Config.IAuthorizator authorizator)
        : base(client, request)
        {
            m_authorizator = authorizator;
        }

        protected override async Task<PayloadWrapper<User>> InitializeAsync()
        {
            try
            {
                // The result is dereferenced at once, along with its Group, so a null here becomes
                // a NullReferenceException that the catch below logs and rethrows.
                Gardalor.Config.User currentUser = m_authorizator.TryGetAuthenticatedUser(GetAuthInfo());
                var userData =
                    new User {Id = currentUser.Id, Name = currentUser.Name, IsBlocked = currentUser.IsBlocked, UserGroup = currentUser.Group.Id};

                // Active Directory accounts replace the Name copied above with their full user
                // name, while other account types keep Name.
                if (currentUser is ActiveDirectoryUser adUser)
                {
                    userData.Name = adUser.FullUserName;
                }

                return new PayloadWrapper<User>
                {
                    Code = HttpStatusCode.OK,
                    ErrorMessage = string.Empty,
                    Payload = userData,
                };
            }
            catch (Exception e)
            {
                m_logger.Log(e, "Error requesting information about user " + GetAuthInfo().UserName);
                // A bare throw keeps the original stack trace for whoever awaits this task.
                throw;
            }
        }
    }
}
