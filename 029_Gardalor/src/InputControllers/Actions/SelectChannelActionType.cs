/*
 * Abstract base for channel selection actions whose continuity is chosen per instance. The flag
 * given to the constructor is stored read-only and returned by IsContinious.
 */
using System;

using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	public abstract class SelectChannelActionType : ActionTypeBase
	{
		private readonly bool _isContinious;

		public override bool IsContinious
		{
			get
			{
				return _isContinious;
			}
		}

		protected SelectChannelActionType(bool isContinious)
		{
			_isContinious = isContinious;
		}
	}
}
