/*
 * Event arguments carrying one PointOfView value in a public, writable field.
 */
using System;
using Gardalor.InputControllers;

namespace Gardalor.Common
{
	public class PointOfViewEventArgs : EventArgs
	{
		public PointOfView ViewPoint;

		public PointOfViewEventArgs(PointOfView viewPoint)
		{
			ViewPoint = viewPoint;
		}
	}
}
