/*
 * Turns an enum value into display text: the DescriptionAttribute text on the value's field if
 * there is one, otherwise the value's name. The localized variant passes that text through
 * StringTransformerProvider.
 */
using System;
using System.ComponentModel;

namespace Mp4Boxes
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum value)
        {
            var attributes = value.GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof (DescriptionAttribute), false);

            if (attributes.Length > 0)
                return ((DescriptionAttribute) attributes[0]).Description;
            return value.ToString();
        }

        public static string GetLocalizedDescription(this Enum value)
        {
            return StringTransformerProvider.Transform(value.GetDescription());
        }
    }
}
