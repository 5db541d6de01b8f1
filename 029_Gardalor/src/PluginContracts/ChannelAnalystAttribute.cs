using System;

namespace PluginContracts
{
    /// <summary>
    /// Marks an analyst type the server may create per channel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ChannelAnalystAttribute : Attribute
    {
    }

    /// <summary>
    /// The localisation key of an analyst's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class AnalystNameKeyAttribute : Attribute
    {
        public AnalystNameKeyAttribute(string nameKey)
        {
            NameKey = nameKey;
        }

        public string NameKey { get; }
    }
}
