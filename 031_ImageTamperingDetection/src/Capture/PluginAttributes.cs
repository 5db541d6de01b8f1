using System;

namespace Capture
{
    /// <summary>
    /// The text key of an analyst's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginNameAttribute : Attribute
    {
        public PluginNameAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    /// <summary>
    /// Marks an analyst whose calls the server may trace.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TraceableAttribute : Attribute
    {
    }
}
