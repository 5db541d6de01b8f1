/*
 * Action type with code 6 and a localized name key. Unlike the base default, it reports itself as
 * continuous through IsContinious.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.FocusFarJoystickAction")]
	[ActionTypeId(6)]
	public class FocusFarActionType : ActionTypeBase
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
