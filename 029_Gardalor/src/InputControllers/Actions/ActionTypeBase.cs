/*
 * Serializable base for action types; IsContinious reports false unless a subclass overrides it.
 */
using System;

using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	public abstract class ActionTypeBase
	{
		public virtual bool IsContinious
		{
			get
			{
				return false;
			}
		}
	}
}
