/*
 * One scenario: the event type, written by member name, paired with the list of actions configured
 * for it.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestScenario
	{
		[JsonConverter(typeof(StringEnumConverter))]
		public RestScenarioEventType EventType;
		public List<RestScenarioAction> Actions;
	}
}
