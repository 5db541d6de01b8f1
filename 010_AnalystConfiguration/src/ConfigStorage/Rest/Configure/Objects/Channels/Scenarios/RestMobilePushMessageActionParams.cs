/*
 * Mobile push action: after validation it creates a MobilePushServiceAction with the text,
 * registers it with ScenarioActionRegistry and then adds each listed user by name.
 */
using System;
using System.Collections.Generic;
using Gardalor.Action_;
using Gardalor.Rest.Exceptions;
using Gardalor.Scenario;
using Gardalor.Services;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	internal class RestMobilePushMessageActionParams : RestActionParams
	{
		public string TextToSend;

		public List<string> UsersList;

	    public override RestScenarioActionType GetScenarioActionType()
	    {
		    return RestScenarioActionType.MobilePushMessage;
	    }

	    public override IAction ToAction()
	    {
		    // Users are checked before text, so a request missing both reports only the empty user
		    // list.
		    if (UsersList == null || (UsersList?.Count == 0))
		    {
			    throw new RestParsingException("UsersList cannot be null or empty");
		    }

		    if(String.IsNullOrEmpty(TextToSend))
		    {
			    throw new RestParsingException("TextToSend cannot be null or empty");
		    }

		    var mobilePushServiceAction = new MobilePushServiceAction
		    {
			    TextToSend = TextToSend
		    };

		    // Registration happens before users are added, and a failing validation above throws
		    // before anything is registered.
		    AccessRules.ScenarioActionRegistry.GetInstance().RegisterAction(mobilePushServiceAction);

			foreach(var userName in UsersList)
			{
				mobilePushServiceAction.AddUserByName(userName);
			}

			return mobilePushServiceAction;
	    }
	}
}
