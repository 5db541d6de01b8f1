/*
 * Move action with code 1 and a localized name key. IsContinious returns true here, overriding the
 * false default of the base.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.MoveUpJoystickAction")]
	[ActionTypeId(1)]
	public class MoveUpActionType : MoveActionTypeBase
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
