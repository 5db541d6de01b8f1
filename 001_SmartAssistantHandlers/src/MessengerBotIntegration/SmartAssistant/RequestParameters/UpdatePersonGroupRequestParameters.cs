/*
 * Links a person, by Guid, to a list of group descriptions to update, sent with the inherited
 * Module.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using EventAttachments;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.RequestParameters
{
    [Serializable]
    [ApiContract]
    [SuppressMessage("ReSharper", "StyleCop.SA1600")]
    public class UpdatePersonGroupRequestParameters : RestApiRequestParameters
    {
        /// <summary>
        /// If the key is absent, the value stays Guid.Empty.
        /// </summary>
        [JsonProperty("PersonId")]
        public Guid PersonId;

        /// <summary>
        /// Null until assigned; the type itself does not check for null or duplicate groups.
        /// </summary>
        [JsonProperty("GroupsToUpdate")]
        public List<DetailedGroupDescription> GroupsToUpdate;
    }
}
