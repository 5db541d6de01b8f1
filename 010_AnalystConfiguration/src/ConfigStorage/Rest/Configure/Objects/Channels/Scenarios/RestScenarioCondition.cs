/*
 * Condition on a named field; Value is untyped so it holds whatever JSON supplies, and Comparison
 * defaults to Equal when omitted.
 */
using System;
using Gardalor.Scenario;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	public class RestScenarioCondition
	{
		public String ConditionFieldName;
        public Object Value;
        [JsonConverter(typeof(StringEnumConverter))]
        public ScenarioConditionComparison Comparison = ScenarioConditionComparison.Equal;
    }
}
