/*
 * Action type with code 9 and a localized name key; IsContinious keeps the base value of false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.SwitchChannelModeJoystickAction")]
	[ActionTypeId(9)]
	public class SwitchChannelModeActionType : ActionTypeBase
	{
	}
}
