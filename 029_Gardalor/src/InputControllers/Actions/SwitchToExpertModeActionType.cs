/*
 * Action type with code 16 and a localized name key, inheriting IsContinious false from the base.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.SwitchModeJoystickAction")]
	[ActionTypeId(16)]
	public class SwitchToExpertModeActionType : ActionTypeBase
	{
	}
}
