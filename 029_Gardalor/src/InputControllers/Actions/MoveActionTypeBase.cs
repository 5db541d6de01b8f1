/*
 * Abstract, serializable base shared by the move action types; it adds no members.
 */
using System;

using Gardalor.Common;

namespace Gardalor.InputControllers.Actions
{
	[SerializationMarker]
	[Serializable]
	public abstract class MoveActionTypeBase : ActionTypeBase
	{
	}
}
