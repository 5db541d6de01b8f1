/*
 * Turns a core event into a JSON-style text object. SerializeEvent finds the event's description
 * in the catalog by the raw event's runtime type GUID and packs event, channel, category,
 * initiator and description into an EventContext. EventJsonWriter then writes the standard fields,
 * then the fields the event type marks for the HTTP API, and then, for one event description, an
 * extra Numberplate field. Each entry starts on a new CRLF-and-tab line. Values become quoted and
 * escaped text or JsonHelper output, depending on the field's data type.
 */
namespace RequestProcessors
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Gardalor.ClientServer.HttpApi;
    using Gardalor.Config;
    using Gardalor.RealTimeFrameProviding;
    using System.Text;
    using System.Linq;

    public class EventJsonSerializer
    {
        public static string SerializeEvent(CoreEvent coreEvent, Guid? eventInitiator, IChannelsConfigReader channelsConfigReader)
        {
            var writer = new EventJsonWriter(channelsConfigReader);

            // The key is the GUID of the raw event's concrete type, not the initiator, so the
            // description always matches the event class.
            EventDescription description = ServerCore.AnalyticsQueryCatalog.Instance.EventDescriptions[coreEvent.RawEvent.GetType().GUID];

            var context = new EventContext(coreEvent.RawEvent, coreEvent.ChannelId, coreEvent.EventCategory, eventInitiator, description);

            return writer.WriteEvent(context);
        }
    }

    internal class EventJsonWriter
    {
        private readonly IChannelsConfigReader channelsConfigReader;
        private readonly CultureInfo culture = CultureInfo.GetCultureInfo("ru-RU");
        /// <summary>
        /// Description GUID that adds the Numberplate field in WriteEvent.
        /// </summary>
        private static readonly Guid NumberplateEventId = Guid.Parse("C9D6D086-C965-4CF8-AEF6-85B3894E3A4A");

        public EventJsonWriter(IChannelsConfigReader channelsConfigReader)
        {
            this.channelsConfigReader = channelsConfigReader;
        }

        public string WriteEvent(EventContext context)
        {
            // EventId is the initiator when one was supplied, otherwise the description's GUID.
            // With a null initiator, two events of the same type get the same EventId.
            Guid eventId = context.GetEventInitiator() != null ? context.GetEventInitiator().GetValueOrDefault() : context.EventDescription.GUID;
            var builder = new StringBuilder();
            builder.Append("{");

            ICollection<HttpEventField> standardFields = HttpEventFieldMapper.BuildStandardFields(context, eventId, this.channelsConfigReader);
            ICollection<HttpEventField> eventFields = HttpEventFieldMapper.BuildEventFields(context.GetRawEvent());

            this.AppendFields(standardFields, builder);

            // BuildStandardFields always returns nine fields, so a comma is needed only when
            // event-specific fields follow them.
            if (eventFields.Count != 0)
            {
                builder.Append(',');
            }
            this.AppendFields(eventFields, builder);

            // The standard and event fields are always non-empty at this point, so the comma
            // before the numberplate entry cannot start the object.
            if (context.EventDescription.GUID == NumberplateEventId)
            {
                HttpEventField numberplateField = HttpEventFieldMapper.BuildNumberplateField(context.GetRawEvent(), context.EventDescription);
                builder.Append(',');
                this.AppendField(numberplateField, builder);
            }

            // Closing brace goes on its own line after the last entry. No trailing comma is
            // written, because AppendFields omits it after the final field.
            builder.Append("\r\n}");

            return builder.ToString();
        }

        private void AppendField(HttpEventField field, StringBuilder builder)
        {
            string name = field.GetName();
            string value = FormatValue(field);
            // Produces one line of the form CRLF, tab, "name" : value. The name is quoted as is;
            // only the value goes through FormatValue escaping.
            builder.AppendFormat(this.culture, "\r\n\t\"{0}\" : {1}", name, value);
        }

        private void AppendFields(ICollection<HttpEventField> fields, StringBuilder builder)
        {
            if (fields.Count == 0)
            {
                return;
            }
            HttpEventField field;
            // Every field but the last is followed by a comma. With three fields, indexes 0 and 1
            // get commas and index 2 is written after the loop without one.
            for (int index = 0; index < fields.Count - 1; index++)
            {
                field = fields.ElementAt(index);
                this.AppendField(field, builder);
                builder.Append(',');
            }

            field = fields.ElementAt(fields.Count - 1);
            this.AppendField(field, builder);
        }

        /// <summary>
        /// Null values become an empty quoted string whatever their type. Strings are quoted
        /// with quotes and backslashes in the value escaped.
        /// </summary>
        private static string FormatValue(HttpEventField field)
        {
            object value = field.GetValue();
            HttpEventDataType dataType = field.GetFieldDataType();
            Type valueType = field.GetValueType();

            string result;

            bool quote = false;

            if (value == null)
            {
                result = string.Empty;
                quote = true;
            }
            else
            {
                switch (dataType)
                {
                    case HttpEventDataType.VarChar:
                        // VarChar values are char arrays, turned into text before quoting.
                        result = new string((char[])value);
                        quote = true;
                        break;
                    case HttpEventDataType.Blob:
                        // Byte arrays go out as Base64 text in quotes.
                        result = ServerCore.BinaryTextEncoder.ToBase64((byte[])value);
                        quote = true;
                        break;
                    case HttpEventDataType.String:
                        result = (string)value;
                        quote = true;
                        break;
                    // Collects the names of every enum member equal to the int value or, for a
                    // [Flags] enum, whose bits are all set in it. Aliases with the same value each
                    // add a name, and no match gives an empty array.
                    case HttpEventDataType.EnumCollection:
                        {
                            var names = new List<string>();
                            bool isFlags = valueType.IsDefined(typeof(FlagsAttribute), false);

                            foreach (object enumValue in Enum.GetValues(valueType))
                            {
                                // A member counts if it equals the value or, for [Flags], is
                                // non-zero and fully contained in it. With A=1, B=2, C=4 and value
                                // 3, A and B match. A zero member matches only when the value is
                                // 0.
                                if ((int)enumValue == (int)value || (isFlags && (int)enumValue != 0 && ((int)enumValue & (int)value) == (int)enumValue))
                                {
                                    names.Add(enumValue.ToString());
                                }
                            }
                            // The result is already a JSON array, so it is left unquoted.
                            result = ServerCore.JsonHelper.Serialize(names.ToArray());
                            break;
                        }
                    case HttpEventDataType.Unknow:
                        // Types ResolveDataType could not classify, such as enum-typed members,
                        // are written as their ToString text in quotes.
                        result = value.ToString();
                        quote = true;
                        break;
                    default:
                        // Primitive, Guid, DateTime and other types are written as JsonHelper
                        // output without added quotes. The boolean IsAlarmEvent and the numeric
                        // BinaryTimestamp take this path.
                        result = ServerCore.JsonHelper.Serialize(value);
                        break;
                }
            }

            if (quote)
            {
                // Backslashes are doubled before quotes are escaped, so the backslashes added for
                // quotes are not doubled again. For example, a"b\ becomes "a\"b\\".
                result = "\"" + result.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            }

            return result;
        }
    }

    /// <summary>
    /// Read-only bundle of everything the writer and HttpEventFieldMapper need about one event; its
    /// values are fixed at construction.
    /// </summary>
    public sealed class EventContext
    {
        private readonly RawEvent rawEvent;
        private readonly Guid channelId;
        private readonly EventCategories eventCategory;
        private readonly Guid? eventInitiator;
        private readonly EventDescription eventDescription;

        public EventContext(RawEvent rawEvent, Guid channelId, EventCategories eventCategory, Guid? eventInitiator, EventDescription eventDescription)
        {
            this.rawEvent = rawEvent;
            this.channelId = channelId;
            this.eventCategory = eventCategory;
            this.eventInitiator = eventInitiator;
            this.eventDescription = eventDescription;
        }

        public RawEvent GetRawEvent()
        {
            return rawEvent;
        }

        public Guid ChannelId
        {
            get
            {
                return channelId;
            }
        }

        public EventCategories GetEventCategory()
        {
            return eventCategory;
        }

        public Guid? GetEventInitiator()
        {
            return eventInitiator;
        }
        public EventDescription EventDescription
        {
            get
            {
                return eventDescription;
            }
        }
    }

}
