/*
 * Action type with code 25 and a localized name key, inheriting IsContinious false from the base.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.ArchiveStartStopAction")]
	[ActionTypeId(25)]
	public class ArchiveStartStopActionType : ActionTypeBase
	{
	}
}
