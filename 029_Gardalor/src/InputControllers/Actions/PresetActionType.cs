/*
 * Action type with code 22 that carries a preset order number. The constructor sets the number,
 * PresetOrderNum reads or replaces it later, and IsContinious stays false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.PresetJoystickAction")]
	[ActionTypeId(22)]
	public class PresetActionType : ActionTypeBase
	{
		private int _presetOrderNum;

		public int PresetOrderNum
		{
			get
			{
				return _presetOrderNum;
			}
			set
			{
				_presetOrderNum = value;
			}
		}

		public PresetActionType(int presetNum)
		{
			_presetOrderNum = presetNum;
		}
	}
}
