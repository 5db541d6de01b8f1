/*
 * Action type with code 24 carrying a template order number. The constructor supplies the number,
 * and TemplateOrderNum can read or replace it afterwards. IsContinious keeps the base value of
 * false.
 */
using System;

using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	[ActionGUILocalizedName("Common.JoystickDefinitions.SecMapSwitcherJoystickAction")]
	[ActionTypeId(24)]
	public class SecMapSwitcherActionType : ActionTypeBase
	{
		private int _templateOrderNum;

		public int TemplateOrderNum
		{
			get
			{
				return _templateOrderNum;
			}
			set
			{
				_templateOrderNum = value;
			}
		}

		public SecMapSwitcherActionType(int templateOrderNum)
		{
			_templateOrderNum = templateOrderNum;
		}
	}
}
