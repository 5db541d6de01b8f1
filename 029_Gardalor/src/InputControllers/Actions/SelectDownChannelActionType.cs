/*
 * Channel selection action with code 21 and a localized name key. The caller decides through the
 * constructor flag whether it is continuous.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.ChangeChannelSelectionDownJoystickAction")]
	[ActionTypeId(21)]
	public class SelectDownChannelActionType : SelectChannelActionType
	{
		public SelectDownChannelActionType(bool isContinious)
			: base(isContinious)
		{
		}
	}
}
