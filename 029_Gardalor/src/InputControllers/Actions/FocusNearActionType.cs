/*
 * Action type with code 7 and a localized name key. It overrides the base default so that
 * IsContinious always returns true.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.FocusNearJoystickAction")]
	[ActionTypeId(7)]
	public class FocusNearActionType : ActionTypeBase
	{
		public override bool IsContinious
		{
			get
			{
				return true;
			}
		}
	}
}
