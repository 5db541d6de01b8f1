/*
 * Asynchronous contract for person and group operations: listing persons, searching them by name,
 * reading one person, adding and deleting persons, listing and reading groups, and updating a
 * person's group. Each call takes an AuthInfo plus a parameters object specific to that call, and
 * returns a task of PayloadWrapper.
 */
using System.Threading.Tasks;
using Gardalor;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;

namespace SmartAssistantHandlers
{
    public interface IPersonGroupApi
    {
        Task<PayloadWrapper<FacesPortion>> GetPersons(AuthInfo authInfo, GetPersonsRequestParameters requestParameters);

        Task<PayloadWrapper<FacesPortion>> GetPersonsByName(AuthInfo authInfo, GetPersonsByNameRequestParameters requestParameters);

        Task<PayloadWrapper<DetailedPersonDescription>> GetPerson(AuthInfo authInfo, GetPersonRequestParameters requestParameters);

        Task<PayloadWrapper<AddPersonCommandResult>> AddPerson(AuthInfo authInfo, AddPersonRequestParameters requestParameters);

        /// <summary>
        /// Delete and group update return the non-generic PayloadWrapper, so callers get no typed
        /// payload back.
        /// </summary>
        Task<PayloadWrapper> DeletePerson(AuthInfo authInfo, DeletePersonRequestParameters requestParameters);

        Task<PayloadWrapper<FacesGroupsPortion>> GetGroups(AuthInfo authInfo, GetGroupsRequestParameters requestParameters);

        Task<PayloadWrapper<DetailedGroupDescription>> GetGroup(AuthInfo authInfo, GetGroupRequestParameters requestParameters);

        Task<PayloadWrapper> UpdatePersonGroup(AuthInfo authInfo, UpdatePersonGroupRequestParameters requestParameters);
    }
}
