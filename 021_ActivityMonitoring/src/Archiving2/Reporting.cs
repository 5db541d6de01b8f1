using System;

namespace Archiving2
{
    /// <summary>
    /// Marks the types the report side reads from stored settings and events.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class ReportingAttribute : Attribute
    {
    }
}
