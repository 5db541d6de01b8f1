/*
 * Action type with code 13 and a localized name key; IsContinious stays at the base value of
 * false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.ArchivePrevFrameJoystickAction")]
	[ActionTypeId(13)]
	public class ArchivePrevFrameActionType : ActionTypeBase
	{
	}
}
