/*
 * Marks classes, structs and enums for the security binder to accept; derived types need their own
 * mark.
 */
using System;

namespace System
{
    [AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum, Inherited = false)]
    public class GardalorSerializableAttribute : Attribute
    {
    }
}
