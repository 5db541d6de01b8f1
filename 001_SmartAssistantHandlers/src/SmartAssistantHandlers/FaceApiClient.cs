/*
 * Implements the person and group operations of IPersonGroupApi as HTTP calls to the server's
 * /api/faces and /api/faces-groups endpoints. Each public method rejects null arguments, creates a
 * fresh AuthorizedHttpClient authorized with the caller's AuthInfo, builds a relative URL with its
 * query, joins it to both the local and external base URLs, and sends one request through
 * HttpRequestSender with no cancellation. Responses go through shared helpers: DeserializeResponse
 * for reads, NoContentStatusResult for delete and update, and a separate path in AddPerson that
 * maps error text to an AddPersonCommandResult. UpdatePersonGroup alone sends two requests, a
 * GetPerson read and then a PUT. Non-OK statuses are returned in the wrapper's Code and
 * ErrorMessage rather than thrown by this class.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Util;
using MessengerBotCommon;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;
using Newtonsoft.Json;

#pragma warning disable 1591
namespace SmartAssistantHandlers
{
#pragma warning restore 1591
    /// <summary>
    /// Реализация <see cref="IPersonGroupApi"/> посредством WEB-вызовов к WEB API сервера. 
    /// </summary>
    internal class FaceApiClient : IPersonGroupApi
    {
        /// <summary>
        /// Base URL pair, kept unchanged; every call joins the same relative path to both its local
        /// and its external URL.
        /// </summary>
        private readonly ServerUrls _serverUrls;
        public FaceApiClient(ServerUrls serverUrls)
        {
            _serverUrls = serverUrls;
        }

        /// <summary>
        /// <see cref="IPersonGroupApi.GetPersons"/>
        /// </summary>
        public async Task<PayloadWrapper<FacesPortion>> GetPersons(
            AuthInfo authInfo,
            GetPersonsRequestParameters personsRequestParameters)
        {
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));
            if (personsRequestParameters == null)
                throw new ArgumentNullException(nameof(personsRequestParameters));
            
            // A new client is created and authorized on every call, so no HTTP client or
            // authorization state is shared between calls or threads.
            var taskTarget = new AuthorizedHttpClient();
            HttpRequestSender.Authorize(taskTarget, authInfo);

            // Portion and Module are inserted as they are, without escaping, so they must already
            // be valid in a query string.
            var relativeUrl = $"/api/faces?portion={personsRequestParameters.Portion}&" +
                              $"module={personsRequestParameters.Module}";

            // Both URLs carry the same path and query; HttpRequestSender receives the pair and
            // this class does not choose between them.
            var serverUrls = new ServerUrls(UrlHelper.CombineUrl(_serverUrls.LocalUrl, relativeUrl),
                UrlHelper.CombineUrl(_serverUrls.ExternalUrl, relativeUrl));

            var response = await HttpRequestSender.SendRestApiGetRequest(taskTarget, serverUrls, CancellationToken.None);

            // A status other than 200 yields a wrapper with ErrorMessage set and no Payload, so
            // callers must check Code before using Payload.
            return await this.DeserializeResponse<FacesPortion>(response);
        }

        /// <summary>
        /// <see cref="IPersonGroupApi.GetPersonsByName"/>
        /// </summary>
        public async Task<PayloadWrapper<FacesPortion>> GetPersonsByName(
            AuthInfo authInfo,
            GetPersonsByNameRequestParameters personsByNameRequestParameters)
        {
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));
            if (personsByNameRequestParameters == null)
                throw new ArgumentNullException(nameof(personsByNameRequestParameters));
            
            var taskTarget = new AuthorizedHttpClient();
            HttpRequestSender.Authorize(taskTarget, authInfo);

            // The filter joins all four conditions with AND, so every name part takes part in the
            // match; a null name part becomes an empty quoted value, for example first_name=''.
            var relativeUrl = $"/api/faces?portion={personsByNameRequestParameters.Portion}" +
                              "&module=" + personsByNameRequestParameters.Module +
                              "&filter=first_name='" + EncodeFilterValue(personsByNameRequestParameters.FirstName) + "' AND " +
                              "last_name='" + EncodeFilterValue(personsByNameRequestParameters.LastName) + "' AND " +
                              "patronymic='" + EncodeFilterValue(personsByNameRequestParameters.Patronymic) + "' AND " +
                              $"required_ratio='{personsByNameRequestParameters.MinMatchRatio}'";

            var serverUrls = new ServerUrls(UrlHelper.CombineUrl(_serverUrls.LocalUrl, relativeUrl),
                UrlHelper.CombineUrl(_serverUrls.ExternalUrl, relativeUrl));

            var response = await HttpRequestSender.SendRestApiGetRequest(taskTarget, serverUrls, CancellationToken.None);

            return await this.DeserializeResponse<FacesPortion>(response);
        }

        /// <summary>
        /// <see cref="IPersonGroupApi.GetPerson"/>
        /// </summary>
        public async Task<PayloadWrapper<DetailedPersonDescription>> GetPerson(
            AuthInfo authInfo,
            GetPersonRequestParameters personRequestParameters)
        {
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));
            if (personRequestParameters == null)
                throw new ArgumentNullException(nameof(personRequestParameters));

            var taskTarget = new AuthorizedHttpClient();
            HttpRequestSender.Authorize(taskTarget, authInfo);

            var query = $"module={personRequestParameters.Module}";

            // PersonId becomes a path segment and Module the only query parameter, for example
            // /api/faces/42?module=M.
            var relativeUrl = $"/api/faces/{personRequestParameters.PersonId}?{query}";

            var serverUrls = new ServerUrls(UrlHelper.CombineUrl(_serverUrls.LocalUrl, relativeUrl),
                UrlHelper.CombineUrl(_serverUrls.ExternalUrl, relativeUrl));

            var response = await HttpRequestSender.SendRestApiGetRequest(taskTarget, serverUrls, CancellationToken.None);

            return await this.DeserializeResponse<DetailedPersonDescription>(response);
        }

        /// <summary>
        /// <see cref="IPersonGroupApi.AddPerson"/>
        /// </summary>
        public async Task<PayloadWrapper<AddPersonCommandResult>> AddPerson(
            AuthInfo authInfo,
            AddPersonRequestParameters addPersonRequestParameters)
        {
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));
            if (addPersonRequestParameters == null)
                throw new ArgumentNullException(nameof(addPersonRequestParameters));
            var taskTarget = new AuthorizedHttpClient();
            HttpRequestSender.Authorize(taskTarget, authInfo);

            // Only PersonRecord is sent as the JSON body; Module travels in the query string.
            var content = new StringContent(JsonConvert.SerializeObject(addPersonRequestParameters.PersonRecord),
                System.Text.Encoding.UTF8, "application/json");

            var relativeUrl = $"/api/faces?module={addPersonRequestParameters.Module}";
            var serverUrls = new ServerUrls(UrlHelper.CombineUrl(_serverUrls.LocalUrl, relativeUrl),
                UrlHelper.CombineUrl(_serverUrls.ExternalUrl, relativeUrl));

            var taskAddPerson = await HttpRequestSender.SendPostRequest(
                taskTarget,
                serverUrls,
                content,
                CancellationToken.None);

            // The body is read for every status, not only on failure, and decoded as UTF-8.
            var restResultString =
                System.Text.Encoding.UTF8.GetString(await taskAddPerson.Content.ReadAsByteArrayAsync());
            // An error description is derived even for a 200 response;
            // GetAddPersonCommandResultFrom ignores it when the status is OK.
            var errorMessage = this.GetErrorDescriptionSafe(restResultString);

            var addPersonCommandResult = this.GetAddPersonCommandResultFrom(
                taskAddPerson.StatusCode,
                errorMessage);

            // Unlike the read methods, this wrapper always carries a Payload, so callers can
            // switch on the result code even when the request failed.
            return new PayloadWrapper<AddPersonCommandResult>
            {
                Code = taskAddPerson.StatusCode,
                ErrorMessage = errorMessage,
                Payload = addPersonCommandResult
            };
        }
        
        /// <summary>
        /// <see cref="IPersonGroupApi.DeletePerson"/>
        /// </summary>
        public async Task<PayloadWrapper> DeletePerson(
            AuthInfo authInfo,
            DeletePersonRequestParameters deletePersonRequestParameters)
        {
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));
            if (deletePersonRequestParameters == null)
                throw new ArgumentNullException(nameof(deletePersonRequestParameters));
            var taskTarget = new AuthorizedHttpClient();
            HttpRequestSender.Authorize(taskTarget, authInfo);

            var relativeUrl = $"/api/faces/{deletePersonRequestParameters.PersonId}" +
                              $"?module={deletePersonRequestParameters.Module}";

            var serverUrls = new ServerUrls(UrlHelper.CombineUrl(_serverUrls.LocalUrl, relativeUrl),
                UrlHelper.CombineUrl(_serverUrls.ExternalUrl, relativeUrl));

            var response = await HttpRequestSender.SendRestApiDeleteRequest(taskTarget, serverUrls, CancellationToken.None);

            // Only 200 counts as success here; any other status, including 204, leaves the
            // server's error text in ErrorMessage.
            return await this.NoContentStatusResult(response);
        }

        /// <summary>
        /// <see cref="IPersonGroupApi.GetGroups"/>
        /// </summary>
        public async Task<PayloadWrapper<FacesGroupsPortion>> GetGroups(
            AuthInfo authInfo,
            GetGroupsRequestParameters getGroupsRequestParameters)
        {
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));
            if (getGroupsRequestParameters == null)
                throw new ArgumentNullException(nameof(getGroupsRequestParameters));

            var taskTarget = new AuthorizedHttpClient();
            HttpRequestSender.Authorize(taskTarget, authInfo);

            var relativeUrl = $"/api/faces-groups?portion={getGroupsRequestParameters.Portion}&" +
                              $"module={getGroupsRequestParameters.Module}";
            
            var serverUrls = new ServerUrls(UrlHelper.CombineUrl(_serverUrls.LocalUrl, relativeUrl),
                UrlHelper.CombineUrl(_serverUrls.ExternalUrl, relativeUrl));

            var response = await HttpRequestSender.SendRestApiGetRequest(taskTarget, serverUrls, CancellationToken.None);

            return await this.DeserializeResponse<FacesGroupsPortion>(response);
        }

        /// <summary>
        /// <see cref="IPersonGroupApi.GetGroup"/>
        /// </summary>
        public async Task<PayloadWrapper<DetailedGroupDescription>> GetGroup(
            AuthInfo authInfo,
            GetGroupRequestParameters getGroupRequestParameters)
        {
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));
            if (getGroupRequestParameters == null)
                throw new ArgumentNullException(nameof(getGroupRequestParameters));


            // The client is built after the argument checks, so a null argument throws before any
            // network work.
            var taskTarget = new AuthorizedHttpClient();
            HttpRequestSender.Authorize(taskTarget, authInfo);

            var relativeUrl = $"/api/faces-groups/{getGroupRequestParameters.GroupId}" +
                              $"?module={getGroupRequestParameters.Module}";

            var serverUrls = new ServerUrls(UrlHelper.CombineUrl(_serverUrls.LocalUrl, relativeUrl),
                UrlHelper.CombineUrl(_serverUrls.ExternalUrl, relativeUrl));

            var response = await HttpRequestSender.SendRestApiGetRequest(taskTarget, serverUrls, CancellationToken.None);

            return await this.DeserializeResponse<DetailedGroupDescription>(response);
        }

        /// <summary>
        /// <see cref="IPersonGroupApi.UpdatePersonGroup"/>
        /// </summary>
        public async Task<PayloadWrapper> UpdatePersonGroup(
            AuthInfo authInfo,
            UpdatePersonGroupRequestParameters updatePersonGroupRequestParameters)
        {
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));
            if (updatePersonGroupRequestParameters == null)
                throw new ArgumentNullException(nameof(updatePersonGroupRequestParameters));
            
            // The update is read-modify-write: the full current person is fetched first, so the
            // PUT body keeps every field except the groups.
            var personDescriptionParameters = new GetPersonRequestParameters
            {
                PersonId = updatePersonGroupRequestParameters.PersonId,
                Module = updatePersonGroupRequestParameters.Module
            };

            var detailedPersonDescription =
                await this.GetPerson(authInfo, personDescriptionParameters);

            // A failed read stops the update before any PUT and passes the read's status and error
            // text through unchanged.
            if (detailedPersonDescription.Code != HttpStatusCode.OK)
                return new PayloadWrapper
                {
                    Code = detailedPersonDescription.Code,
                    ErrorMessage = detailedPersonDescription.ErrorMessage
                };

            var personDescription = detailedPersonDescription.Payload;
            // Groups is replaced, not merged, by only the ids of GroupsToUpdate, so groups left
            // out are removed; GroupsToUpdate must not be null, because Select throws on a null
            // source. The Select runs lazily and is enumerated when the description is serialized
            // below.
            personDescription.Groups =
                updatePersonGroupRequestParameters.GroupsToUpdate.Select(g => new GroupId {Id = g.Id});

            
            var taskTarget = new AuthorizedHttpClient();
            HttpRequestSender.Authorize(taskTarget, authInfo);

            // The whole fetched description, with its new group list, is sent as the PUT body.
            var content = new StringContent(JsonConvert.SerializeObject(personDescription),
                System.Text.Encoding.UTF8, "application/json");

            var relativeUrl = $"/api/faces/{updatePersonGroupRequestParameters.PersonId}"+
                              $"?module={updatePersonGroupRequestParameters.Module}";
            
            var serverUrls = new ServerUrls(UrlHelper.CombineUrl(_serverUrls.LocalUrl, relativeUrl),
                UrlHelper.CombineUrl(_serverUrls.ExternalUrl, relativeUrl));

            // The PUT result is reduced to its status and error text; no payload is returned.
            var taskAddPerson = await HttpRequestSender.SendRestApiPutRequest(
                taskTarget,
                serverUrls, 
                content,
                CancellationToken.None);
            return await this.NoContentStatusResult(taskAddPerson);
        }

        /// <summary>
        /// Doubles each single quote so a value cannot close the quoted filter literal, then
        /// percent-encodes the result for the query string; for example "Anna Maria" becomes
        /// "Anna%20Maria", and null becomes an empty string.
        /// </summary>
        private static string EncodeFilterValue(string value)
        {
            return Uri.EscapeDataString((value ?? string.Empty).Replace("'", "''"));
        }

        /// <summary>
        /// Reads the body once as UTF-8; on 200 it deserializes the JSON into TResult, otherwise it
        /// leaves Payload at its default and fills ErrorMessage.
        /// </summary>
        private async Task<PayloadWrapper<TResult>> DeserializeResponse<TResult>(HttpResponseMessage response)
        {
            PayloadWrapper<TResult> result = new PayloadWrapper<TResult>
            {
                Code = response.StatusCode,
                ErrorMessage = string.Empty
            };

            var dataByteArray = await response.Content.ReadAsByteArrayAsync();
            var restResultString = System.Text.Encoding.UTF8.GetString(dataByteArray);

            if (result.Code != HttpStatusCode.OK)
            {
                result.ErrorMessage = this.GetErrorDescriptionSafe(restResultString);
                return result;
            }
            
            // A JSON body that does not match TResult throws here; this path has no catch.
            result.Payload = JsonConvert.DeserializeObject<TResult>(restResultString);
            return result;
        }

        /// <summary>
        /// The body is read only when the status is not 200, so a successful delete or update never
        /// touches the content.
        /// </summary>
        private async Task<PayloadWrapper> NoContentStatusResult(HttpResponseMessage response)
        {
            PayloadWrapper result = new PayloadWrapper
            {
                Code = response.StatusCode,
                ErrorMessage = string.Empty
            };

            if (result.Code == HttpStatusCode.OK)
                return result;
            var dataByteArray = await response.Content.ReadAsByteArrayAsync();
            var restResultString = System.Text.Encoding.UTF8.GetString(dataByteArray);
            result.ErrorMessage = this.GetErrorDescriptionSafe(restResultString);
            return result;
        }

        /// <summary>
        /// Never throws for malformed JSON: a JsonException gives null, and a null result, as from
        /// an empty body, falls back to "ERROR: " followed by the raw body.
        /// </summary>
        private string GetErrorDescriptionSafe(string restErrorMessageJson)
        {
            RestErrorDescription restErrorDescription;
            try
            {
                restErrorDescription =
                    JsonConvert.DeserializeObject<RestErrorDescription>(restErrorMessageJson);
            }
            catch (JsonException)
            {
                restErrorDescription = null;
            }

            // When the JSON parses, its ErrorMessage field is returned as is, which can be null if
            // the field is absent.
            return restErrorDescription is null
                ? $"ERROR: {restErrorMessageJson}"
                : restErrorDescription.ErrorMessage;
        }

        /// <summary>
        /// Maps a status and error text to a result code; only a 200 status gives Ok, and any other
        /// status gives a specific code only if the text contains a known fragment.
        /// </summary>
        private AddPersonCommandResult GetAddPersonCommandResultFrom(HttpStatusCode httpStatusCode, 
            string errorMessage)
        {
            if (httpStatusCode == HttpStatusCode.OK)
                return AddPersonCommandResult.Ok;

            // GetErrorDescriptionSafe gives null for a JSON body without the message field; such a
            // body names no known reason.
            if (errorMessage is null)
                return AddPersonCommandResult.UnknowError;
            // Checks run in this order and the first match wins, so a message that contains
            // several known fragments maps to the earliest one; because the "ERROR: " fallback
            // keeps the raw body, fragments inside an unparsed body can also match.
            if (errorMessage.Contains(FaceErrorCatalog.FaceErrorTexts.FaceNotFound()))
                return AddPersonCommandResult.FaceNoFound;
            if (errorMessage.Contains(FaceErrorCatalog.FaceErrorTexts.InvertedImage()))
                return AddPersonCommandResult.FaceUpsideDown;
            if (errorMessage.Contains(FaceErrorCatalog.FaceErrorTexts.BlurredImage()))
                return AddPersonCommandResult.FaceBlurred;
            if (errorMessage.Contains(FaceErrorCatalog.FaceErrorTexts.LowQuality()))
                return AddPersonCommandResult.LowQuality;
            if (errorMessage.Contains(FaceErrorCatalog.FaceErrorTexts.SmallSize()))
                return AddPersonCommandResult.SmallSize;
            if (errorMessage.Contains(PersonErrorTexts.MaxPersonInDbReached()))
                    return AddPersonCommandResult.MaxPersonInDbReached;

            // Any text that matches none of the known fragments is treated as an unknown error.
            return AddPersonCommandResult.UnknowError;
        }
        
    }
}
