/*
 * Declares four attributes. MarkerAttribute2 is applied to itself and to the two byte attributes.
 * ByteDataAttribute carries a byte array, or a single byte wrapped in a one-element array.
 * ByteFlagAttribute carries one byte. SerializationMarkerAttribute is carried by the serializable
 * zone and selection types. None of them does more than store its constructor arguments.
 */
using System;
using System.Linq.Expressions;
using Gardalor.Common;

namespace Gardalor.Common
{
    [MarkerAttribute2]
    sealed class MarkerAttribute2 : Attribute
    {

    }
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    [MarkerAttribute2]
    sealed class ByteDataAttribute : Attribute
    {
        public readonly byte[] Data;
        public ByteDataAttribute(byte e)
        {
            // Wrapping the single byte lets readers use Data the same way whichever constructor
            // was called.
            Data = new[] { e };
        }
        public ByteDataAttribute(byte[] e)
        {
            // The given array is stored as is, not copied.
            Data = e;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    [MarkerAttribute2]
    sealed class ByteFlagAttribute : Attribute
    {
        public  readonly byte Value;

        public ByteFlagAttribute(byte e)
        {
            Value = e;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public class SerializationMarkerAttribute : Attribute
    {
    }
}
