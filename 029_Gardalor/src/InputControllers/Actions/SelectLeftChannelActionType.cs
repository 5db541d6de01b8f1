/*
 * Channel selection action with code 18 and a localized name key. Its continuity comes from the
 * flag passed to the constructor.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.ChangeChannelSelectionLeftJoystickAction")]
	[ActionTypeId(18)]
	public class SelectLeftChannelActionType : SelectChannelActionType
	{
		public SelectLeftChannelActionType(bool isContinious)
			: base(isContinious)
		{
		}
	}
}
