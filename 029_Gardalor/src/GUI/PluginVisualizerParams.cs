/*
 * Serializable wrapper around one untyped object reference, marked optional for deserialization.
 */
using System;
using System.Runtime.Serialization;

using Gardalor.Common;

namespace Gardalor.GUI
{
	[SerializationMarker]
	[Serializable]
	public class PluginVisualizerParams
	{
		[OptionalField]
		public object ParamsRef;
	}
}
