/*
 * Channel selection action with code 19 and a localized name key. The flag given at construction
 * fixes whether it is continuous.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.ChangeChannelSelectionUpJoystickAction")]
	[ActionTypeId(19)]
	public class SelectUpChannelActionType : SelectChannelActionType
	{
		public SelectUpChannelActionType(bool isContinious)
			: base(isContinious)
		{
		}
	}
}
