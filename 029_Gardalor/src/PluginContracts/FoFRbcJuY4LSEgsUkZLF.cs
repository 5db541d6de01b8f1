using System;

namespace PluginContracts
{
    /// <summary>
    /// Marks an analyst type the server may create per channel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class FoFRbcJuY4LSEgsUkZLF : Attribute
    {
    }

    /// <summary>
    /// The localisation key of an analyst's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class udllnqJEwZ6KCTvLhuXh : Attribute
    {
        public udllnqJEwZ6KCTvLhuXh(string nameKey)
        {
            NameKey = nameKey;
        }

        public string NameKey { get; }
    }
}
