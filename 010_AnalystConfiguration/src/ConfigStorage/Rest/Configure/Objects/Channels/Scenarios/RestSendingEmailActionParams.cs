/*
 * Email action: ToAction requires non-empty sender and recipient strings, throwing
 * RestParsingException otherwise, then copies every field into a SendEmailAction.
 */
using System;
using Gardalor.Action_;
using Gardalor;
using Gardalor.Rest.Exceptions;
using Gardalor.Scenario;
using Json.Services;

namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestSendingEmailActionParams : RestActionParams
	{
		public Int32 EmailServerIndex;
		public String EmailFrom;
		public String EmailTo;
		public String EmailBody;
		public Boolean FrameAttachmentEnabled;
		public Boolean UseFrameFromArchive;

	    public override RestScenarioActionType GetScenarioActionType()
	    {
		    return RestScenarioActionType.SendingEmail;
	    }

	    public override IAction ToAction()
	    {
		    // The sender is checked first, so a request lacking both addresses reports only
		    // EmailFrom. EmailBody may be empty or null.
		    if(String.IsNullOrEmpty(EmailFrom))
		    {
			    throw new RestParsingException("EmailFrom cannot be null or empty");
		    }

		    if(String.IsNullOrEmpty(EmailTo))
		    {
			    throw new RestParsingException("EmailTo cannot be null or empty");
		    }

		    // EmailServerIndex and both frame flags pass through unchecked; omitted values arrive
		    // as 0 and false.
		    return new SendEmailAction
		    {
			    ServerIndex = EmailServerIndex,
			    AdressFrom = EmailFrom,
			    AdressTo = EmailTo,
			    MailMessage = EmailBody,
			    AttachFrame = FrameAttachmentEnabled,
			    UseFrameFromArchive = UseFrameFromArchive
		    };
	    }
	}
}
