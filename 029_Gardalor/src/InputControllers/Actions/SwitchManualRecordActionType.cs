/*
 * Action type with code 14 and a localized name key; it is not continuous, as the base decides.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.SwitchManualRecordJoystickAction")]
	[ActionTypeId(14)]
	public class SwitchManualRecordActionType : ActionTypeBase
	{
	}
}
