using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>How a value is kept in an event database column.</summary>
    public enum ArchiveDbDataType
    {
        Time,
        IdxText,
        Text,
        Int,
        Long,
        Double,
        Bool,
        Blob
    }

    /// <summary>Which tables an event row goes to: the event type's own table, the unified log, or both.</summary>
    [Flags]
    public enum EventSaveOptions
    {
        None = 0,
        RealTimeFrameProvider = 1,
        UnifiedLog = 2
    }

    /// <summary>
    /// One column of an event record: its name, type and value, the tables it goes to, and whether it
    /// is an optional (regular event) column that searches may leave out.
    /// </summary>
    public class EventRow
    {
        public EventRow(string name, ArchiveDbDataType type, EventSaveOptions saveOptions, bool regularEvent = false)
        {
            Name = name;
            Type = type;
            SaveOptions = saveOptions;
            RegularEvent = regularEvent;
        }

        public string Name { get; }
        public ArchiveDbDataType Type { get; }
        public EventSaveOptions SaveOptions { get; }
        public bool RegularEvent { get; }
        public object Value { get; set; }
    }

    /// <summary>
    /// An event as rows of typed values, for one event type (DbGuid) and one database (the logical
    /// drive the event is stored on).
    /// </summary>
    public class EventRecord
    {
        private readonly Guid dbGuid;
        private readonly string name;
        private readonly List<EventRow> rows = new List<EventRow>();

        public EventRecord(Guid dbGuid, string name)
        {
            this.dbGuid = dbGuid;
            this.name = name;
        }

        /// <summary>The logical drive (database) the record is stored in.</summary>
        public Guid LogicDriveId { get; set; }

        public Guid Id
        {
            get { return LogicDriveId; }
            set { LogicDriveId = value; }
        }

        public EventSaveMode StorageMode { get; set; }

        public Guid DbGuid() => dbGuid;

        public Guid GetEventTypeId() => dbGuid;

        public string GetName() => name;

        /// <summary>The Firebird table name: EV_ and the letters and digits of the name, at most 31 characters.</summary>
        public string GetTnName()
        {
            var chars = new List<char>();
            foreach (var c in (name ?? string.Empty).ToUpperInvariant())
                chars.Add(char.IsLetterOrDigit(c) && c < 128 ? c : '_');
            var tableName = "EV_" + new string(chars.ToArray());
            return tableName.Length > 31 ? tableName.Substring(0, 31) : tableName;
        }

        public int DbElementsCount() => rows.Count;

        public EventRow DbElementAt(int index) => rows[index];

        /// <summary>Puts the row at the index, growing the record as needed.</summary>
        public void MakeDbElementAlwaysFixed(int index, EventRow row)
        {
            while (rows.Count <= index)
                rows.Add(null);
            rows[index] = row;
        }

        public EventRow FindRow(string rowName) => rows.Find(r => r != null && r.Name == rowName);
    }
}
