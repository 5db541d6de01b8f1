using System;

namespace MacroscopSdk
{
    /// <summary>
    /// The text key of a type's display name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class LocalizedNameAttribute : Attribute
    {
        public LocalizedNameAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
