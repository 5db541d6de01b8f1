/*
 * Action type with code 17 and a localized name key; IsContinious stays at the base value of
 * false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.UserAlarmJoystickAction")]
	[ActionTypeId(17)]
	public class UserAlarmActionType : ActionTypeBase
	{
	}
}
