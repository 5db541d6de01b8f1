/*
 * Archive recording off action: ToAction returns a DisableRecAction whose initiator is marked as
 * Scenario, with no further settings taken from the request.
 */
using System;
using Gardalor.Action_;
using Gardalor;
using Gardalor.Scenario;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestArchiveRecordingOffActionParams : RestActionParams
	{
	    public override RestScenarioActionType GetScenarioActionType()
	    {
		    return RestScenarioActionType.ArchiveRecordingOff;
	    }

	    public override IAction ToAction()
	    {
		    return new DisableRecAction(RecordInitiatorTypes.Scenario);
	    }
	}
}
