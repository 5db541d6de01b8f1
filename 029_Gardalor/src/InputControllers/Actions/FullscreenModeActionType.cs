/*
 * Action type with code 15 and a localized name key; IsContinious keeps the base value of false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.FullscreenModeJoystickAction")]
	[ActionTypeId(15)]
	public class FullscreenModeActionType : ActionTypeBase
	{
	}
}
