/*
 * Serves the single-person lookup. RequestHandlerBase hands HandleAsync the typed
 * GetPersonRequestParameters. HandleAsync passes them, together with the current request's auth
 * info, to the person API and returns that API's wrapped DetailedPersonDescription as is.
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
    class GetPersonRequestProcessor : RequestHandlerBase<GetPersonRequestParameters, PayloadWrapper<DetailedPersonDescription>>
    {
        private readonly IPersonApiProvider m_personApiProvider;
        public GetPersonRequestProcessor(IPersonApiProvider personApiProvider, SmartAssistantRequest req, ISmartAssistantClient client)
            : base (client, req)
        {
            m_personApiProvider = personApiProvider;
        }

        protected override async Task<PayloadWrapper<DetailedPersonDescription>> HandleAsync(GetPersonRequestParameters requestParameters)
        {
            // The API is fetched from the provider on every request instead of being stored in the
            // constructor.
            return await m_personApiProvider.GetPersonApi().GetPerson(GetAuthInfo(), requestParameters);
        }
    }
}
