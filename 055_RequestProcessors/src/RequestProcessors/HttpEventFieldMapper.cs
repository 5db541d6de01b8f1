/*
 * Builds HttpEventField lists that describe events for the HTTP API. BuildEventFields reflects
 * over an event's instance fields, then its properties, public and non-public. It keeps only
 * members carrying the HTTP-usage attributes and picks each data type with ResolveDataType.
 * BuildStandardFields adds nine fixed fields from the EventContext. BuildNumberplateField reads
 * plate text through the event description. The class also tests types for the HTTP-usage
 * attribute and maps an event save mode to availability flags.
 */
namespace RequestProcessors
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;
    using Gardalor;
    using Gardalor.ClientServer.HttpApi;
    using Gardalor.Config;
    using Gardalor.HttpApi;
    using Gardalor.RealTimeFrameProviding;


    public class HttpEventFieldMapper
    {
        public static ICollection<HttpEventField> BuildEventFields(RawEvent rawEvent)
        {
            var fields = new List<HttpEventField>();

            Type eventType = rawEvent.GetType();
            // FromField returns null for unmarked fields, and the where clause drops them. All
            // fields come before all properties in the result.
            IEnumerable<HttpEventField> fieldEntries = from fieldInfo in eventType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) select HttpEventFieldMapper.FromField(rawEvent, fieldInfo) into eventFieldInfo where eventFieldInfo != null select eventFieldInfo;

            fields.AddRange(fieldEntries);


            // Every property's getter runs while building this list, including unmarked ones,
            // because FromProperty reads the value before checking attributes.
            IEnumerable<HttpEventField> propertyEntries = from propertyInfo in eventType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) select HttpEventFieldMapper.FromProperty(rawEvent, propertyInfo) into eventPropertyInfo where eventPropertyInfo != null select eventPropertyInfo;

            fields.AddRange(propertyEntries);

            return fields;
        }

        public static ICollection<HttpEventField> BuildStandardFields(EventContext context, Guid eventId, IChannelsConfigReader channelsConfigReader)
        {
            var channelName = string.Empty;

            // The channel name stays empty when the event has no channel or no reader was given.
            if (context.ChannelId != Guid.Empty && channelsConfigReader != null)
            {
                channelName = channelsConfigReader.FindChannelConfig(context.ChannelId).ChDef.Name;
            }

            // The same time is given three ways: a formatted string, ToBinary (which also keeps
            // the DateTimeKind), and a zoned string.
            string originalEventTime = context.GetRawEvent().EventTime.ToString(ServerCore.DateFormats.EventTimeFormat);
            long binaryEventTime = context.GetRawEvent().EventTime.ToBinary();
            // SpecifyKind relabels the value as local time without converting it. A UTC 12:00 is
            // written as 12:00 with the local offset.
            string zonedEventTime = DateTime.SpecifyKind(context.GetRawEvent().EventTime, DateTimeKind.Local).ToString(ServerCore.DateFormats.ZonedEventTimeFormat);

            // Nine fields in fixed order. IsAlarmEvent is true only for the Alarm category. A null
            // Comment is written as an empty quoted string.
            return new List<HttpEventField>(){ new HttpEventField("EventId", HttpEventDataType.Guid, eventId, null), new HttpEventField("Timestamp", HttpEventDataType.Primitive, originalEventTime, null), new HttpEventField("BinaryTimestamp", HttpEventDataType.Primitive, binaryEventTime, null), new HttpEventField("ZonedTimestamp", HttpEventDataType.Primitive, zonedEventTime, null), new HttpEventField("EventDescription", HttpEventDataType.String, context.EventDescription.GUIName, null), new HttpEventField("IsAlarmEvent", HttpEventDataType.Primitive, context.GetEventCategory() == EventCategories.Alarm, null), new HttpEventField("ChannelId", HttpEventDataType.Guid, context.ChannelId, null), new HttpEventField("ChannelName", HttpEventDataType.String, channelName, null), new HttpEventField("Comment", HttpEventDataType.String, context.GetRawEvent().Comment, null) };
        }

        public static HttpEventField BuildNumberplateField(RawEvent rawEvent, EventDescription description)
        {
            // Takes the first described field whose name contains "plateText" in any case, and
            // reads it as a char array. First throws when no such field exists.
            string plateText = new string((char[])(from x in description.FieldsDescription.Values where x.Name.IndexOf("plateText", StringComparison.InvariantCultureIgnoreCase) !=-1 select x).First().FieldInfo.GetValue(rawEvent));
            var plateNumberProperty = new HttpEventField("Numberplate", HttpEventDataType.String, plateText, null);

            return plateNumberProperty;
        }

        public static bool IsUsedInHttpApi(Type type)
        {
            // inherit is true here, so the attribute also counts when declared on a base class.
            object[] attributes = type.GetCustomAttributes(true);

            return attributes.OfType<EventIsUsedInHttpApiAttribute>().Any();
        }

        public static List<HttpEventAvailabilityMode> GetAvailabilityModes(EventSaveMode saveMode)
        {
            HttpEventAvailabilityMode mode = HttpEventAvailabilityMode.Undefined;
            // Not saving, or saving only locally, gives RealTime. Either external-database mode
            // adds SpecialArchive, so SaveInExternalDbImmediately gives RealTime and
            // SpecialArchive as separate list entries. Other modes keep Undefined.
            switch (saveMode)
            {
                case EventSaveMode.NotSave:
                case EventSaveMode.SaveOnlyInLocalDb:
                    mode = HttpEventAvailabilityMode.RealTime;
                    break;
                case EventSaveMode.SaveInExternalDbOnlyAfterFrameReceived:
                case EventSaveMode.SaveInExternalDbImmediately:
                    mode = HttpEventAvailabilityMode.RealTime | HttpEventAvailabilityMode.SpecialArchive;
                    break;
                default:
                    break;
            }
            return EnumFlagsHelper.GetFlaggedValues<HttpEventAvailabilityMode>((int)mode);
        }

        private static HttpEventField FromField(RawEvent rawEvent, FieldInfo fieldInfo)
        {
            string name = fieldInfo.Name;
            // The value is read before the attribute check, so unmarked fields are read too.
            object value = fieldInfo.GetValue(rawEvent);
            Type enumType = null;
            bool isUsed = false;

            // A non-empty Name on the usage attribute replaces the member name. An enum
            // description attribute supplies the enum type used for EnumCollection formatting.
            foreach (object attribute in fieldInfo.GetCustomAttributes(true))
            {
                var usageAttribute = attribute as EventFieldIsUsedInHttpApiAttribute;
                if (usageAttribute != null)
                {
                    isUsed = true;
                    if (!string.IsNullOrEmpty(usageAttribute.Name))
                    {
                        name = usageAttribute.Name;
                    }
                }
                else
                {
                    var enumAttribute = attribute as EventEnumDescriptionForIntField;
                    if (enumAttribute != null)
                    {
                        enumType = enumAttribute.EnumType;
                    }
                }
            }

            // Members without the usage attribute are dropped; the caller filters out the null.
            if (!isUsed)
            {
                return null;
            }

            // With an enum description, an int field becomes EnumCollection instead of Primitive.
            HttpEventDataType dataType = ResolveDataType(fieldInfo.FieldType, enumType != null);
            return new HttpEventField(name, dataType, value, enumType);
        }

        private static HttpEventField FromProperty(RawEvent rawEvent, PropertyInfo propertyInfo)
        {
            string name = propertyInfo.Name;
            object value = propertyInfo.GetValue(rawEvent, null);
            bool isUsed = false;

            foreach (object attribute in propertyInfo.GetCustomAttributes(true))
            {
                var usageAttribute = attribute as EventPropertyIsUsedInHttpApiAttribute;
                if (usageAttribute != null)
                {
                    isUsed = true;

                    if (!string.IsNullOrEmpty(usageAttribute.Name))
                    {
                        name = usageAttribute.Name;
                    }
                }
            }

            if (!isUsed)
            {
                return null;
            }

            // Properties never get an enum description, so an int property is always Primitive.
            HttpEventDataType dataType = ResolveDataType(propertyInfo.PropertyType, false);
            return new HttpEventField(name, dataType, value, null);
        }

        private static HttpEventDataType ResolveDataType(Type type, bool hasEnumDescription)
        {
            HttpEventDataType dataType = HttpEventDataType.Unknow;

            // The first match wins. An int with an enum description skips this branch and reaches
            // EnumCollection. A byte with one reaches no branch and stays Unknow. Enum types are
            // not primitive, so they end as Unknow as well.
            if (type.IsPrimitive && !hasEnumDescription)
            {
                dataType = HttpEventDataType.Primitive;
            }
            else if (type == typeof(DateTime))
            {
                dataType = HttpEventDataType.DateTime;
            }
            else if (type == typeof(string))
            {
                dataType = HttpEventDataType.String;
            }
            else if (type == typeof(Guid))
            {
                dataType = HttpEventDataType.Guid;
            }
            else if (type == typeof(byte[]))
            {
                dataType = HttpEventDataType.Blob;
            }
            else if (type == typeof(char[]))
            {
                dataType = HttpEventDataType.VarChar;
            }
            else if ((type == typeof(List<int>) || type == typeof(int)) && hasEnumDescription)
            {
                dataType = HttpEventDataType.EnumCollection;
            }

            return dataType;
        }
    }

   
    /// <summary>
    /// Mutable record of one output entry. The value type is the enum type for enum-described
    /// fields and null for every other field built here.
    /// </summary>
    public sealed class HttpEventField
    {
        private string name;
        private HttpEventDataType fieldDataType;
        private object value;
        private Type valueType;

        public HttpEventField(string name, HttpEventDataType fieldDataType, object value, Type valueType)
        {
            SetName(name);
            SetFieldDataType(fieldDataType);
            SetValue(value);
            SetValueType(valueType);
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public string GetName()
        {
            return this.name;
        }

        public void SetName(string newName)
        {
            this.name = newName;
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public HttpEventDataType GetFieldDataType()
        {
            return this.fieldDataType;
        }

        public void SetFieldDataType(HttpEventDataType newFieldDataType)
        {
            this.fieldDataType = newFieldDataType;
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public object GetValue()
        {
            return this.value;
        }

        public void SetValue(object newValue)
        {
            this.value = newValue;
        }

        public Type GetValueType()
        {
            return this.valueType;
        }

        public void SetValueType(Type newValueType)
        {
            this.valueType = newValueType;
        }
    }
}
