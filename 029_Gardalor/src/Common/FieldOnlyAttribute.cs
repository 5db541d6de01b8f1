/*
 * Declares a data-free marker attribute that can be applied only to fields.
 */
using System;
using Gardalor.Common;

namespace Gardalor.Common
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FieldOnlyAttribute : Attribute
    {
    }
}
