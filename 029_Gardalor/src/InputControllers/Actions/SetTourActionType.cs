/*
 * Action type with code 23 that carries a tour order number. The number is set at construction and
 * can be read or replaced through TourOrderNum; IsContinious stays false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.SetTourJoystickAction")]
	[ActionTypeId(23)]
	public class SetTourActionType : ActionTypeBase
	{
		private int _tourOrderNum;

		public int TourOrderNum
		{
			get
			{
				return _tourOrderNum;
			}
			set
			{
				_tourOrderNum = value;
			}
		}

		public SetTourActionType(int tourOrderNum)
		{
			_tourOrderNum = tourOrderNum;
		}
	}
}
