/*
 * Event arguments carrying a dictionary of doubles keyed by controller axis. The constructor keeps
 * the caller's dictionary reference rather than a copy.
 */
using System;
using System.Collections.Generic;
using Gardalor.InputControllers;

namespace Gardalor.Common
{
	public class AxisValuesEventArgs : EventArgs
	{
		public Dictionary<InputControllerAxis, double> AxisValues;

		public AxisValuesEventArgs(Dictionary<InputControllerAxis, double> axisValues)
		{
			AxisValues = axisValues;
		}
	}
}
