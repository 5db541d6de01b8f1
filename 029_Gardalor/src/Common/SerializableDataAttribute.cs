using System;

namespace PluginContracts
{
	/// <summary>
	/// Marks a class as a data object sent between programs (serialised by its public properties).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
	public sealed class SerializableDataAttribute : Attribute
	{
	}
}
