/*
 * Marker attribute without members for classes, structs and enums; subclasses do not inherit it.
 */
using System;

namespace Gardalor.Common
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public class ModelTypeAttribute : Attribute
    {
    }

}
