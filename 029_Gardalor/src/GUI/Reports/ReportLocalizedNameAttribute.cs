/*
 * Class attribute allowed at most once per class, carrying one string that is stored as given,
 * null included.
 */
using System;

namespace Gardalor.GUI.Reports
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ReportLocalizedNameAttribute : Attribute
    {
        public string Value { get; set; }

        public ReportLocalizedNameAttribute(string value) => this.Value = value;
    }
}
