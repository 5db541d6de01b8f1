/*
 * One action entry: the action type by name, with its parameters kept as a raw JSON string in
 * ActionBodyJson.
 */
using System;
using Gardalor.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestScenarioAction
	{
		[JsonConverter(typeof(StringEnumConverter))]
		public RestScenarioActionType ActionType;
		public String ActionBodyJson;
	}
}
