/*
 * Action type tagged with code 12 and a localized name key; it keeps the base IsContinious value
 * of false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.ArchiveNextFrameJoystickAction")]
	[ActionTypeId(12)]
	public class ArchiveNextFrameActionType : ActionTypeBase
	{
	}
}
