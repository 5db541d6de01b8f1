using System;

namespace ImageTypes
{
    /// <summary>
    /// Marks exception types whose details go into diagnostic reports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class DiagnosticInfoAttribute : Attribute
    {
    }
}
