/*
 * Handles a person-seen request by passing its search parameters, together with the auth info of
 * the current request, to a person search service, then wrapping the entries it finds in an OK
 * payload. The handler owns that service and builds it from the bot session, archive connection
 * and frame data provider it receives.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Gardalor.MessengerBotIntegration.DataTransferObject;
using MessengerBotCommon;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;

namespace SmartAssistantHandlers
{
    internal class PersonSearchProcessor : RequestHandlerBase<ShowWhenPersonSeenRequestParameters, PayloadWrapper<List<MessengerBotIntegration.SmartAssistant.Types.PersonSearchResult>>>
    {
        private readonly PersonSearchService _personSearchService;

        public PersonSearchProcessor(ISmartAssistantClient smartAssistantClient, SmartAssistantRequest smartAssistantRequest, IBotSession botSession,
            ArchiveConnection archiveConnection, IFrameDataProvider frameDataProvider)
            : base(smartAssistantClient, smartAssistantRequest)
        {
            _personSearchService = new PersonSearchService(botSession, archiveConnection, frameDataProvider);
        }

        protected override async Task<PayloadWrapper<List<MessengerBotIntegration.SmartAssistant.Types.PersonSearchResult>>> HandleAsync(ShowWhenPersonSeenRequestParameters parameters)
        {
            var personId = parameters.PersonId;
            var startTimeUtc = parameters.StartTimeUtc;
            var finishTimeUtc = parameters.FinishTimeUtc;
            var maxEntryCount = parameters.MaxEntryCount;
            var searchLastAppearance = parameters.SearchLastAppearance;

            // Exceptions from the search are not caught here, so they pass to whatever awaits
            // HandleAsync. The parameters are forwarded unchanged.
            var searchResult = await _personSearchService.SearchPersonsAsync(personId, startTimeUtc, finishTimeUtc, maxEntryCount, searchLastAppearance, GetAuthInfo());

            // Every completed search is reported as OK with an empty error message, and the list
            // is passed on exactly as the search returned it.
            return new PayloadWrapper<List<MessengerBotIntegration.SmartAssistant.Types.PersonSearchResult>> { Code = System.Net.HttpStatusCode.OK, ErrorMessage = string.Empty, Payload = searchResult };
        }
    }
}
