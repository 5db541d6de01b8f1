/*
 * Move action with code 3 and a localized name key. It overrides IsContinious to return true
 * instead of the base false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.MoveDownJoystickAction")]
	[ActionTypeId(3)]
	public class MoveDownActionType : MoveActionTypeBase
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
