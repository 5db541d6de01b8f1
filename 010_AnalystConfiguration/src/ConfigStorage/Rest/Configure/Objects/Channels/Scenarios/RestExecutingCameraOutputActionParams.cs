/*
 * Camera output action: OutputNumber becomes the action's PortID and OutputValue its Value, both
 * copied without range checks, so an omitted field arrives as 0.
 */
using System;
using Gardalor.Action_;
using Gardalor.Scenario;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestExecutingCameraOutputActionParams : RestActionParams
	{
		public Int32 OutputNumber;
		public Int32 OutputValue;

	    public override RestScenarioActionType GetScenarioActionType()
	    {
		    return RestScenarioActionType.ExecutingCameraOutput;
	    }

	    public override IAction ToAction()
	    {
		    return new SetCameraOutputAction
		    {
			    PortID = OutputNumber,
			    Value = OutputValue
		    };
	    }
	}
}
