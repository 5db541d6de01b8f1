/*
 * Serves person search by name. RequestHandlerBase supplies the typed
 * GetPersonsByNameRequestParameters, and HandleAsync forwards them with the caller's auth info to
 * the person API. The resulting FacesPortion wrapper, including its code and error message, is
 * returned without change.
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
    class GetPersonsByNameRequestProcessor : RequestHandlerBase<GetPersonsByNameRequestParameters, PayloadWrapper<FacesPortion>>
    {
        private readonly IPersonApiProvider m_personApiProvider;
        public GetPersonsByNameRequestProcessor(IPersonApiProvider personApiProvider, SmartAssistantRequest req, ISmartAssistantClient client)
            : base(client, req)
        {
            m_personApiProvider = personApiProvider;
        }

        protected override async Task<PayloadWrapper<FacesPortion>> HandleAsync(GetPersonsByNameRequestParameters requestParameters)
        {
            // The API instance is obtained from the provider per call, and any exception from it
            // propagates to the base handler.
            return await m_personApiProvider.GetPersonApi().GetPersonsByName(GetAuthInfo(), requestParameters);
        }
    }
}
