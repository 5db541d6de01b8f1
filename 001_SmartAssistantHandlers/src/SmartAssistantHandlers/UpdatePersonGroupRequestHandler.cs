using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;

namespace SmartAssistantHandlers
{
    [SuppressMessage("ReSharper", "StyleCop.SA1600")]
    internal class UpdatePersonGroupRequestHandler :
        RequestHandlerBase<UpdatePersonGroupRequestParameters, PayloadWrapper>
    {
        private readonly IPersonApiProvider personApiProvider;

        /// <summary>
        /// The request and client are handed to the base class; only the person API provider is
        /// kept here.
        /// </summary>
        public UpdatePersonGroupRequestHandler(
            IPersonApiProvider p_personApiProvider,
            SmartAssistantRequest request,
            ISmartAssistantClient p_service)
            : base(p_service, request)
        {
            personApiProvider = p_personApiProvider;
        }

        /// <summary>
        /// Forwards the parameters unchanged to the person API, authenticated with the caller's
        /// auth info; the result of UpdatePersonGroup is returned as the handler's payload.
        /// </summary>
        protected override async Task<PayloadWrapper> HandleAsync(
            UpdatePersonGroupRequestParameters parameters)
        {
            return await personApiProvider.GetPersonApi().
                UpdatePersonGroup(GetAuthInfo(), parameters);
        }
    }
}
