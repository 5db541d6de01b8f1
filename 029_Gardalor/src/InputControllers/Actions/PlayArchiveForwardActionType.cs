/*
 * Action type with code 10 and a localized name key. It reports itself as continuous, overriding
 * the base class default of false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.PlayArchiveForwardJoystickAction")]
	[ActionTypeId(10)]
	public class PlayArchiveForwardActionType : ActionTypeBase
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
