/*
 * Event arguments carrying one integer button code, read-only after construction.
 */
using System;

namespace Gardalor.Common
{
	public class ButtonCodeEventArgs : EventArgs
	{
		public readonly int ButtonCode;

		public ButtonCodeEventArgs(int buttonCode)
		{
			ButtonCode = buttonCode;
		}
	}
}
