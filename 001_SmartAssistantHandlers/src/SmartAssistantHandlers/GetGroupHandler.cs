/*
 * Fetches a detailed description of one face group by forwarding the request parameters, with the
 * base class's auth info, to the person API taken from the provider. The API's PayloadWrapper,
 * including its status and error, is returned as is.
 */
using System.Threading.Tasks;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;

namespace SmartAssistantHandlers
{
    internal class GetGroupHandler :
        RequestHandlerBase<GetGroupRequestParameters, PayloadWrapper<DetailedGroupDescription>>
    {
        private readonly IPersonApiProvider _personApiProvider;

        public GetGroupHandler(
            IPersonApiProvider personApiProvider,
            SmartAssistantRequest smartAssistantRequest,
            ISmartAssistantClient smartAssistantClient)
            : base(smartAssistantClient, smartAssistantRequest)
        {
            _personApiProvider = personApiProvider;
        }

        /// <summary>
        /// Nothing is validated or caught here, so an exception from the person API propagates out
        /// of this method; the API is fetched from the provider on every call.
        /// </summary>
        protected override async Task<PayloadWrapper<DetailedGroupDescription>> HandleAsync(
            GetGroupRequestParameters smartAssistantRequestParameters)
            => await _personApiProvider
                .GetPersonApi()
                .GetGroup(GetAuthInfo(), smartAssistantRequestParameters);
    }
}
