/*
 * Channel selection action with code 20 and a localized name key. The constructor flag sets
 * whether IsContinious reports true or false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.ChangeChannelSelectionRightJoystickAction")]
	[ActionTypeId(20)]
	public class SelectRightChannelActionType : SelectChannelActionType
	{
		public SelectRightChannelActionType(bool isContinious)
			: base(isContinious)
		{
		}
	}
}
