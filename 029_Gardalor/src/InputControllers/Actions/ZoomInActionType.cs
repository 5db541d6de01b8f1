/*
 * Action type with code 4 and a localized name key. It overrides IsContinious to return true
 * instead of the base false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.ZoomInJoystickAction")]
	[ActionTypeId(4)]
	public class ZoomInActionType : ActionTypeBase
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
