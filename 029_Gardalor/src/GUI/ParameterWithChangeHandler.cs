/*
 * Serializable holder for a struct value in which only the value field takes part in
 * serialization. The handler, check delegate and owner fields are marked NonSerialized, so they
 * come back null after deserialization.
 */
using System;
using System.Runtime.Serialization;

using Gardalor.Common;

namespace Gardalor.GUI
{
	[SerializationMarker]
	[Serializable]
	[Obsolete]
	public class ParameterWithChangeHandler<T> where T : struct
	{
		[OptionalField]
		private T _param;

		[NonSerialized]
		private EventHandler<DataEventArgs<T>> _changeHandler;

		[NonSerialized]
		private ParameterCheckDelegate<T> _parameterCheck;

		[NonSerialized]
		private object _owner;

		public T GetValue()
		{
			return _param;
		}
	}
}
