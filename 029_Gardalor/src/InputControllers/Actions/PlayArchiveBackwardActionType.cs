/*
 * Action type with code 11 and a localized name key. It overrides IsContinious to report true,
 * where the base class reports false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.PlayArchiveBackwardJoystickAction")]
	[ActionTypeId(11)]
	public class PlayArchiveBackwardActionType : ActionTypeBase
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
