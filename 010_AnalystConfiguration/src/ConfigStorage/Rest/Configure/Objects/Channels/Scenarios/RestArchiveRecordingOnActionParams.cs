/*
 * Archive recording on action that builds an EnableRecAction with the Scenario initiator.
 */
using System;
using Gardalor.Action_;
using Gardalor;
using Gardalor.Scenario;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestArchiveRecordingOnActionParams : RestActionParams
	{
		public Int32 RecordingDurationMs;

	    public override RestScenarioActionType GetScenarioActionType()
	    {
		    return RestScenarioActionType.ArchiveRecordingOn;
	    }

	    public override IAction ToAction()
	    {
		    // RecordingDurationMs is copied as is, so 5000 gives a TimeInterval of 5000; an
		    // omitted field gives 0.
		    return new EnableRecAction(RecordInitiatorTypes.Scenario) { TimeInterval = RecordingDurationMs };
	    }
	}
}
