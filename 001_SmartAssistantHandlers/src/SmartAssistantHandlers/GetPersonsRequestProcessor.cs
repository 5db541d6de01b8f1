/*
 * Serves the person list request and returns a FacesPortion, the same result type used for name
 * search. HandleAsync receives the GetPersonsRequestParameters parsed by the base handler and
 * forwards them with the current auth info to the person API. The wrapped result is returned
 * without change.
 */
using System;
using System.Threading.Tasks;
using MessengerBotIntegration.SmartAssistant;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;
using Gardalor.ClientServer;
using Gardalor.MessengerBotIntegration.DataTransferObject;

namespace SmartAssistantHandlers
{
    class GetPersonsRequestProcessor : RequestHandlerBase<GetPersonsRequestParameters, PayloadWrapper<FacesPortion>>
    {
        private readonly IPersonApiProvider m_personApiProvider;
        public GetPersonsRequestProcessor(IPersonApiProvider personApiProvider, SmartAssistantRequest req, ISmartAssistantClient client)
            : base(client, req)
        {
            m_personApiProvider = personApiProvider;
        }

        protected override async Task<PayloadWrapper<FacesPortion>> HandleAsync(GetPersonsRequestParameters requestParameters)
        {
            // No filtering or paging happens here; everything in the parameters is left to
            // GetPersons.
            return await m_personApiProvider.GetPersonApi().GetPersons(GetAuthInfo(), requestParameters);
        }
    }
}
