/*
 * Localizes enum values: the key is the value's Description attribute text, or its member name
 * when there is none, and the localization provider maps that key to text.
 */
using System;
using System.ComponentModel;

namespace Plugin.Integration
{
    internal static class EnumDescriptionExtensions
    {
        public static string GetDescription(this Enum e)
        {
            var eText = GetDescriptionKey(e);
            var localizedText = Localization.LocalizationProvider.Instance.GetLocalizedString(eText);

            return localizedText;
        }

        private static string GetDescriptionKey(Enum e)
        {
            // The field is found by name, so e must be a single named member.
            var attributes = e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length > 0)
                return ((DescriptionAttribute)attributes[0]).Description;
            else
                return e.ToString();
        }
    }
}
