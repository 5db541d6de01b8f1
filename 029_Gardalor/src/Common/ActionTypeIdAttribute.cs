/*
 * Attribute carrying one integer code, fixed when the attribute is constructed.
 */
using System;

namespace Gardalor.Common
{
	public class ActionTypeIdAttribute : Attribute
	{
		public readonly int ActionCode;

		public ActionTypeIdAttribute(int actionCode)
		{
			ActionCode = actionCode;
		}
	}
}
