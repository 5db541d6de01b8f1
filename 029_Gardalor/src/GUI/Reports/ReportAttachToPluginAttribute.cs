/*
 * Class attribute that may appear several times on one class, each time carrying a string. Passing
 * null to the constructor throws ArgumentNullException.
 */
using System;

namespace Gardalor.GUI.Reports
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ReportAttachToPluginAttribute : Attribute
    {
        public string Value { get; set; }

        public ReportAttachToPluginAttribute(string value)
        {
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }
    }
}
