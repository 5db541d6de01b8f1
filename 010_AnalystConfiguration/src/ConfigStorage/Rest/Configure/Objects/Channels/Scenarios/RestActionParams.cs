/*
 * Base for scenario action parameters shared by every action kind; each subclass overrides both
 * methods to name its RestScenarioActionType and build the matching IAction, while the base throws
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using Gardalor.Action_;
using Gardalor.Scenario;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestActionParams
    {
	    public Int32 RepeatIntervalMs;

	    public List<RestScenarioCondition> Conditions;

	    public virtual RestScenarioActionType GetScenarioActionType()
	    {
		    throw new NotImplementedException();
	    }

	    public virtual IAction ToAction()
	    {
		    throw new NotImplementedException();
	    }
    }
}
