using System;

namespace SerializationMarkers
{
    /// <summary>
    /// Marks a type sent as a message between client and server.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class ProtocolMessageAttribute : Attribute
    {
    }
}
