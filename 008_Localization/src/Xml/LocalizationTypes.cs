/*
 * Defines two enumerations whose XmlEnum attributes make XML serialization write and read each
 * member as the digit "0" or "1" instead of its name.
 */
using System.Xml.Serialization;

namespace Localization.Xml
{
    public enum TranslationOptions
    {
        [XmlEnum("0")]
        Yes,
        [XmlEnum("1")]
        No
    }

    public enum LocalizationTarget
    {
        [XmlEnum("0")]
        XamlOnly,
        [XmlEnum("1")]
        XamlAndCode
    }
}
