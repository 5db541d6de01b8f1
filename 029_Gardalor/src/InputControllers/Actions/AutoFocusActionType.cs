/*
 * Action type with code 8 and a localized name key; it is not continuous, as the base decides.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.AutoFocusJoystickAction")]
	[ActionTypeId(8)]
	public class AutoFocusActionType : ActionTypeBase
	{
	}
}
