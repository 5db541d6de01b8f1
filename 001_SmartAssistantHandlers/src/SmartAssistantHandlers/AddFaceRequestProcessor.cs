/*
 * Handles the add-face request by passing its parameters and the caller's credentials to the
 * person API and returning that API's wrapped result. The abstract base turns the incoming request
 * into an AuthInfo once, at construction, and exposes both the credentials and the raw request to
 * subclasses. InitializeAsync is left abstract for each subclass to define.
 */
using System.Threading.Tasks;
using MessengerBotCommon;

namespace SmartAssistantHandlers
{
    internal class AddPersonRequestProcessor : RequestHandlerBase<
        MessengerBotIntegration.SmartAssistant.RequestParameters.AddPersonRequestParameters, 
        MessengerBotIntegration.SmartAssistant.Types.PayloadWrapper<MessengerBotIntegration.SmartAssistant.Types.AddPersonCommandResult>>
    {
        private readonly IPersonApiProvider
			_personApiProvider;

        /// <summary>
        /// The client goes to the base as its first argument and the request as its second.
        /// </summary>
        public AddPersonRequestProcessor(
            IPersonApiProvider personApiProvider,
            Gardalor.MessengerBotIntegration.DataTransferObject.SmartAssistantRequest request,
            ISmartAssistantClient logger) : base(logger, request)
        {
            _personApiProvider = personApiProvider;
        }
        
        protected override async Task<MessengerBotIntegration.SmartAssistant.Types.PayloadWrapper<MessengerBotIntegration.SmartAssistant.Types.AddPersonCommandResult>> HandleAsync(
            MessengerBotIntegration.SmartAssistant.RequestParameters.AddPersonRequestParameters requestApiTypeParameters)
        {
            // GetPersonApi is called for every request, so the processor holds no API instance;
            // the result of AddPerson is returned unchanged.
            return await _personApiProvider
                .GetPersonApi()
                .AddPerson(GetAuthInfo(), requestApiTypeParameters);
        }
    }
    
    /// <summary>
    /// Builds credentials from the request once and serves them through GetAuthInfo, so a later
    /// change to the request object does not alter the stored AuthInfo.
    /// </summary>
    internal abstract class SmartAssistantRequestProcessorBase : IInitializable
    {
        private readonly Gardalor.AuthInfo
            _authInfo;

        private readonly Gardalor.MessengerBotIntegration.DataTransferObject.SmartAssistantRequest 
            _smartAssistantRequest;

        public abstract Task InitializeAsync();

        protected SmartAssistantRequestProcessorBase(Gardalor.MessengerBotIntegration.DataTransferObject.SmartAssistantRequest smartAssistantRequest)
        {
            _smartAssistantRequest = smartAssistantRequest;
            // A null password becomes an empty string, so AuthInfo never holds a null password;
            // the login and user type are copied as received.
            string decryptedPassword = smartAssistantRequest.Password ?? string.Empty;
            // Only Active Directory users get the password decrypted and then re-encrypted into
            // the form that user type expects; other users pass the value as it was received.
            // Held out: the password cipher (PasswordTools, ActiveDirectoryUser.GetEncryptedPassword)
            // is in no part and UserType has no ActiveDirectory value, so every password passes as received.
            // if (smartAssistantRequest.UserType == Gardalor.UserType.ActiveDirectory)
            // {
            //     decryptedPassword = Gardalor.ActiveDirectory.ActiveDirectoryUser.GetEncryptedPassword(PasswordTools.Decrypt(decryptedPassword));
            // }
            _authInfo = new Gardalor.AuthInfo
            {
                UserName = smartAssistantRequest.Login,
                Password = decryptedPassword,
                UserType = smartAssistantRequest.UserType
            };
        }

        protected Gardalor.AuthInfo GetAuthInfo()
        {
            return _authInfo;
        }

        /// <summary>
        /// Returns the same request object that was passed to the constructor.
        /// </summary>
        protected Gardalor.MessengerBotIntegration.DataTransferObject.SmartAssistantRequest GetSmartAssistantRequest()
        {
            return _smartAssistantRequest;
        }
    }
}
