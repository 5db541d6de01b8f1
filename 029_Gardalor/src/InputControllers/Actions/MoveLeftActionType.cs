/*
 * Move action with code 0 and a localized name key. IsContinious is overridden to always return
 * true, unlike the base.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.MoveLeftJoystickAction")]
	[ActionTypeId(0)]
	public class MoveLeftActionType : MoveActionTypeBase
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
