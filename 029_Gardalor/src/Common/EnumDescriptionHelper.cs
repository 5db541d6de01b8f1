/*
 * Turns enum members that carry a DescriptionAttribute into pairs of translated label and int
 * value, and holds small text containers. GetDescribedList and FindDescribedValue both walk
 * Enum.GetValues and look up each member's field by name. They read its description and pass it
 * through the given translator, producing EnumOption objects whose ToString is the label.
 * TextCollection wraps a list of LocalizedText items, each a string with a TextType, and joins
 * their contents once at construction.
 */
using Gardalor.IpDevices.Util;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Gardalor.Common
{
    public static class EnumDescriptionHelper
    {
        // methods
        public static List<EnumOption> GetDescribedList(System.Type enumType, ITextTranslator t)
        {
            // Enum.GetValues throws ArgumentException for a type that is not an enum, so callers
            // must pass an enum type.
            var values = System.Enum.GetValues(enumType);
            var res = new List<EnumOption>();
            foreach (var value in values)
            {
                if (enumType.BaseType == typeof(System.Enum))
                {
                    // The field is found by the member's name so that its attributes and raw
                    // constant can be read.
                    FieldInfo fi = value.GetType().GetField(value.ToString());
                    var attributes =
                        (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    // Members without a description are left out, so the list can be shorter than
                    // the enum, or empty.
                    if (attributes.Length > 0)
                    {
                        string desc = attributes[0].Description;

                        // The description text is handed to the translator, and its result becomes
                        // the label shown.
                        string localDescr = t.Translate(desc);
                        // The raw constant is unboxed as int, so this works only for enums whose
                        // underlying type is int; any other underlying type throws
                        // InvalidCastException.
                        EnumOption localEnumValue = new EnumOption()
                        {
                            Label = localDescr,
                            Value = (int) fi.GetRawConstantValue()
                        };
                        res.Add(localEnumValue);
                    }
                }
            }

            return res;
        }

        public static EnumOption FindDescribedValue(System.Type enumType, int value,
            ITextTranslator t)
        {
            // Returns the first member whose raw value equals value, labelled with its translated
            // description.
            var values = System.Enum.GetValues(enumType);
            foreach (var val in values)
            {
                if (enumType.BaseType == typeof(System.Enum))
                {
                    FieldInfo fi = val.GetType().GetField(val.ToString());
                    if ((int) fi.GetRawConstantValue() == value)
                    {
                        var attributes =
                            (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        if (attributes.Length > 0)
                        {
                            string desc = attributes[0].Description;
                            string localDescr = t.Translate(desc);
                            return new EnumOption()
                            {
                                Label = localDescr,
                                Value = (int) fi.GetRawConstantValue()
                            };
                        }

                        // A matching member without a description, like no match at all below,
                        // yields an EnumOption with an empty Label and Value 0.
                        return new EnumOption();
                    }
                }
            }

            return new EnumOption();
        }
    }

    /// <summary>
    /// A label and int value pair; ToString returns the label, so lists that display items by
    /// ToString show the translated text.
    /// </summary>
    public class EnumOption
    {
        // fields
        public string Label = string.Empty;
        public int Value;

        // methods
        public override string ToString()
        {
            return this.Label;
        }
    }

    public class TextCollection
    {
        // Fields
        private string _combinedText;
        private List<LocalizedText> _texts;

        // Methods
        public TextCollection(List<LocalizedText> texts)
        {
            // The list is stored by reference and GetTexts returns that same list, so later edits
            // to it do not change the combined text built here.
            this.SetTexts(texts);
            this.SetCombinedText(string.Empty);
            foreach (LocalizedText text in texts)
            {
                // Contents are joined with no separator: the texts "Door " and "open" give "Door
                // open". A null content adds nothing.
                this.SetCombinedText((this.GetCombinedText() + text.GetContent()));
            }
        }

        public TextCollection(string text)
            : this(new List<LocalizedText>() {
                new LocalizedText(text, Gardalor.Events.TextType.Common)}
                 )
        {
        }

        public List<LocalizedText> GetTexts()
        {
            return this._texts;
        }

        private void SetTexts(List<LocalizedText> value)
        {
            this._texts = value;
        }

        public string GetCombinedText()
        {
            return this._combinedText;
        }

        private void SetCombinedText(string value)
        {
            this._combinedText = value;
        }
    }

    /// <summary>
    /// Immutable pair of a text and its TextType; the setters are private and only the constructor
    /// calls them.
    /// </summary>
    public class LocalizedText
    {
        // Fields
        private string _content;
        private Gardalor.Events.TextType _kind;

        // Methods
        public LocalizedText(string text, Gardalor.Events.TextType type)
        {
            this.SetContent(text);
            this.SetKind(type);
        }

        public string GetContent()
        {
            return this._content;
        }

        private void SetContent(string value)
        {
            this._content = value;
        }

        public Gardalor.Events.TextType GetKind()
        {
            return this._kind;
        }

        private void SetKind(Gardalor.Events.TextType value)
        {
            this._kind = value;
        }
    }
}
