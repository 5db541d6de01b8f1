/*
 * Action type with code 5 and a localized name key. IsContinious is overridden to always report
 * true, unlike the base.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.ZoomOutJoystickAction")]
	[ActionTypeId(5)]
	public class ZoomOutActionType : ActionTypeBase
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
