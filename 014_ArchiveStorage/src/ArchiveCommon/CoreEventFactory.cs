using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>
    /// Turns a CoreEvent into an event record (the rows of the event databases) and back.
    /// Row layout: 0 time, 1 channel, 2 comment, 3 category (both tables); 4 initiator type,
    /// 5 initiator id, 6 the whole event, 7 event type (unified log); then the event's saveable fields
    /// by their order, and the whole event as an optional column (the event type's own table).
    /// </summary>
    public static class CoreEventFactory
    {
        private const string EventDataRow = "EVENTDATA";

        public static EventRecord CreateEventRecord(ArchiveEventDescription description)
        {
            var record = new EventRecord(description.Id, description.DatabaseName) { StorageMode = description.SaveMode };
            var both = EventSaveOptions.RealTimeFrameProvider | EventSaveOptions.UnifiedLog;
            var index = 0;
            record.MakeDbElementAlwaysFixed(index++, new EventRow("TIMESTMP", ArchiveDbDataType.Time, both));
            record.MakeDbElementAlwaysFixed(index++, new EventRow("SRCID", ArchiveDbDataType.IdxText, both));
            record.MakeDbElementAlwaysFixed(index++, new EventRow("EVCOMMENT", ArchiveDbDataType.Text, both));
            record.MakeDbElementAlwaysFixed(index++, new EventRow("CATEGORY", ArchiveDbDataType.Int, both));
            record.MakeDbElementAlwaysFixed(index++, new EventRow("INITIATORTYPE", ArchiveDbDataType.Int, EventSaveOptions.UnifiedLog));
            record.MakeDbElementAlwaysFixed(index++, new EventRow("INITIATORID", ArchiveDbDataType.IdxText, EventSaveOptions.UnifiedLog));
            record.MakeDbElementAlwaysFixed(index++, new EventRow(EventDataRow, ArchiveDbDataType.Blob, EventSaveOptions.UnifiedLog));
            record.MakeDbElementAlwaysFixed(index++, new EventRow("EVENTTYPE", ArchiveDbDataType.IdxText, EventSaveOptions.UnifiedLog));
            foreach (var field in GetSaveableFields(description.EventType))
            {
                var type = GetDbType(field.FieldType);
                if (type != null)
                    record.MakeDbElementAlwaysFixed(index++, new EventRow(field.Name.ToUpperInvariant(), type.Value, EventSaveOptions.RealTimeFrameProvider));
            }
            record.MakeDbElementAlwaysFixed(index, new EventRow(EventDataRow, ArchiveDbDataType.Blob, EventSaveOptions.RealTimeFrameProvider, true));
            return record;
        }

        /// <summary>The record of an event whose type the archive knows; null for other events.</summary>
        public static EventRecord TryConvertToArchiveDbData(CoreEvent coreEvent)
        {
            var raw = coreEvent?.RawEvent;
            if (raw == null || !ConfigHub.GetInstance().EventDescriptions.TryGetValue(raw.GetType().GUID, out var description))
                return null;
            var record = CreateEventRecord(description);
            var data = Serialize(coreEvent);
            for (var i = 0; i < record.DbElementsCount(); i++)
            {
                var row = record.DbElementAt(i);
                switch (row.Name)
                {
                    case "TIMESTMP": row.Value = raw.EventTime; break;
                    case "SRCID": row.Value = coreEvent.ChannelId; break;
                    case "EVCOMMENT": row.Value = raw.Comment; break;
                    case "CATEGORY": row.Value = (int)coreEvent.EventCategory; break;
                    case "INITIATORTYPE": row.Value = coreEvent.EventInitiator == null ? (object)null : (int)coreEvent.EventInitiator.EventInitiatorType; break;
                    case "INITIATORID": row.Value = coreEvent.EventInitiator?.EventInitiatorId; break;
                    case EventDataRow: row.Value = data; break;
                    case "EVENTTYPE": row.Value = description.Id; break;
                    default:
                        var value = GetSaveableFields(description.EventType).First(f => f.Name.ToUpperInvariant() == row.Name).GetValue(raw);
                        row.Value = value is char[] chars ? new string(chars) : value;
                        break;
                }
            }
            return record;
        }

        /// <summary>
        /// The event a record read from the database holds: the whole stored event when its column was
        /// read, else an event of the description's type built from the columns.
        /// </summary>
        public static CoreEvent MaterializeCoreEvent(ArchiveEventDescription description, EventRecord record, bool withOptionalFields)
        {
            var dataRow = record.FindRow(EventDataRow);
            if (withOptionalFields && dataRow?.Value is byte[] data && data.Length > 0)
                return Deserialize(data);

            var raw = (RawEvent)FormatterServices.GetUninitializedObject(description.EventType);
            var fields = GetSaveableFields(description.EventType).ToDictionary(f => f.Name.ToUpperInvariant());
            Guid channelId = Guid.Empty;
            var category = default(EventCategories);
            for (var i = 0; i < record.DbElementsCount(); i++)
            {
                var row = record.DbElementAt(i);
                if (row.Name == "TIMESTMP" && row.Value is DateTime time)
                    raw.EventTime = time;
                else if (row.Name == "EVCOMMENT")
                    raw.Comment = row.Value as string;
                else if (row.Name == "SRCID" && row.Value is Guid channel)
                    channelId = channel;
                else if (row.Name == "CATEGORY" && row.Value != null)
                    category = (EventCategories)Convert.ToInt32(row.Value);
                else if (fields.TryGetValue(row.Name, out var field) && row.Value != null)
                    field.SetValue(raw, ToFieldValue(field.FieldType, row.Value));
            }
            var coreEvent = CoreEvent.CreateChannelEvent(channelId, raw, null, category);
            coreEvent.TimestampUtc = raw.EventTime;
            return coreEvent;
        }

        private static IEnumerable<FieldInfo> GetSaveableFields(Type eventType)
        {
            return eventType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(f => new { Field = f, Attribute = f.GetCustomAttribute<EventFieldSaveableOrScenariesUsable>() })
                .Where(x => x.Attribute != null)
                .OrderBy(x => x.Attribute.Order)
                .Select(x => x.Field);
        }

        private static ArchiveDbDataType? GetDbType(Type type)
        {
            if (type == typeof(Guid)) return ArchiveDbDataType.IdxText;
            if (type == typeof(DateTime)) return ArchiveDbDataType.Time;
            if (type == typeof(string) || type == typeof(char[])) return ArchiveDbDataType.Text;
            if (type == typeof(bool)) return ArchiveDbDataType.Bool;
            if (type == typeof(long) || type == typeof(ulong) || type == typeof(uint)) return ArchiveDbDataType.Long;
            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal)) return ArchiveDbDataType.Double;
            if (type.IsEnum || type == typeof(int) || type == typeof(short) || type == typeof(ushort) || type == typeof(byte)) return ArchiveDbDataType.Int;
            if (type == typeof(byte[])) return ArchiveDbDataType.Blob;
            return null;
        }

        private static object ToFieldValue(Type fieldType, object value)
        {
            if (fieldType.IsEnum)
                return Enum.ToObject(fieldType, Convert.ToInt32(value));
            if (fieldType == typeof(Guid) || fieldType == typeof(byte[]) || fieldType == typeof(DateTime))
                return value;
            if (fieldType == typeof(char[]))
                return value.ToString().ToCharArray();
            return Convert.ChangeType(value, fieldType);
        }

        private static byte[] Serialize(CoreEvent coreEvent)
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, coreEvent);
                    return stream.ToArray();
                }
            }
            catch (SerializationException)
            {
                // An event with a field that cannot be serialized is kept by its columns only.
                return null;
            }
        }

        private static CoreEvent Deserialize(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return (CoreEvent)new BinaryFormatter().Deserialize(stream);
        }
    }
}
