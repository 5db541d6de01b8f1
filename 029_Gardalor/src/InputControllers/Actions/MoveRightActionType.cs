/*
 * Move action with code 2 and a localized name key. It reports itself as continuous, replacing the
 * base class default of false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.MoveRightJoystickAction")]
	[ActionTypeId(2)]
	public class MoveRightActionType : MoveActionTypeBase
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
