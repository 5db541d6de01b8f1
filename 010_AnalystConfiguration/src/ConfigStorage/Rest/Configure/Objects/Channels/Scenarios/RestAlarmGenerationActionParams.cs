/*
 * Alarm generation action: it takes no parameters of its own and builds a fresh
 * GenerateAlarmAction on every ToAction call.
 */
using System;
using Gardalor.Action_;
using Gardalor.Scenario;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestAlarmGenerationActionParams : RestActionParams
    {
	    public override RestScenarioActionType GetScenarioActionType()
	    {
		    return RestScenarioActionType.AlarmGeneration;
	    }

	    public override IAction ToAction()
	    {
		    return new GenerateAlarmAction();
	    }
    }
}
