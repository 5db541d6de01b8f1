/*
 * Fetches a portion of face groups by forwarding the request parameters and the base class's auth
 * info to the person API from the provider. It returns that API's PayloadWrapper of
 * FacesGroupsPortion without change.
 */
using System.Threading.Tasks;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;

namespace SmartAssistantHandlers
{
    internal class GetGroupsHandler : RequestHandlerBase<GetGroupsRequestParameters, PayloadWrapper<FacesGroupsPortion>>
    {
        private readonly IPersonApiProvider _personApiProvider;

        public GetGroupsHandler(
            IPersonApiProvider personApiProvider,
            SmartAssistantRequest smartAssistantRequest,
            ISmartAssistantClient smartAssistantClient)
            : base(smartAssistantClient, smartAssistantRequest)
        {
            _personApiProvider = personApiProvider;
        }

        /// <summary>
        /// Any selection rules carried in the parameters are applied by the person API; this method
        /// adds only auth info and awaits the call, catching nothing.
        /// </summary>
        protected override async Task<PayloadWrapper<FacesGroupsPortion>> HandleAsync(GetGroupsRequestParameters smartAssistantRequestParameters)
            => await _personApiProvider
                .GetPersonApi()
                .GetGroups(GetAuthInfo(), smartAssistantRequestParameters);
    }
}
