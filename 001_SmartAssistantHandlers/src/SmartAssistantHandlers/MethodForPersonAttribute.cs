/*
 * Attaches a string to enum members and reads it back: GetStringValue finds the enum field named
 * by the value, takes its first StringValueAttribute and throws NotImplementedException when the
 * member has none.
 */
using System;
using System.Linq;

namespace SmartAssistantHandlers
{
    internal sealed class StringValueAttribute : Attribute
    {
        private readonly string _value;

        public StringValueAttribute(string name)
        {
            _value = name;
        }

        /// <summary>Gets the name of the method as a string.</summary>
        public string StringValue => _value;
    }

    internal static class EnumExtensions
    {
        internal static StringValueAttribute GetStringValue(this MessengerBotIntegration.SmartAssistant.SmartAssistantMethod c)
        {
            var attribute = c
                .GetType()
                .GetField(c.ToString())
                .GetCustomAttributes(typeof(StringValueAttribute), false)
                .OfType<StringValueAttribute>()
                .FirstOrDefault();

            // The exception message holds the enum value's name followed by a fixed identifier, so
            // the failing member can be found from the log.
            if (attribute == null)
                throw new NotImplementedException(
                    $"{c} Does not contain the necessary attribute.(2BBFB346-EC69-4F9D-882E-BC183B02B968)");

            return attribute;
        }
    }
}
