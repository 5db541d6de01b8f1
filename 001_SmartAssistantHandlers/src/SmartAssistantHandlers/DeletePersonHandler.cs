/*
 * Handles a delete-person request by passing the request parameters and the base class's auth info
 * to the person API obtained from the provider. It returns that API's PayloadWrapper unchanged as
 * the response.
 */
using System.Threading.Tasks;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;

namespace SmartAssistantHandlers
{
    internal class DeletePersonHandler :
        RequestHandlerBase<DeletePersonRequestParameters, PayloadWrapper>
    {
        private readonly IPersonApiProvider _personApiProvider;

        public DeletePersonHandler(
            IPersonApiProvider personApiProvider,
            SmartAssistantRequest smartAssistantRequest,
            ISmartAssistantClient smartAssistantClient)
            : base(smartAssistantClient, smartAssistantRequest)
        {
            _personApiProvider = personApiProvider;
        }

        /// <summary>
        /// The API is asked of the provider on each call rather than kept in a field. No parameter
        /// checks happen here, so an exception from the API propagates out of this method.
        /// </summary>
        protected override async Task<PayloadWrapper> HandleAsync(
            DeletePersonRequestParameters smartAssistantRequestParameters)
            => await _personApiProvider
                .GetPersonApi()
                .DeletePerson(GetAuthInfo(), smartAssistantRequestParameters);
    }
}
