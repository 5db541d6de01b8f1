using System;
using System.Collections.Generic;

namespace Gardalor.Serialization
{
    [Serializable]

    public class ArchiveMarkEvent
    {
        public ArchiveMarkEvent()
        {
        }

        public ArchiveMarkEvent(object messageTimeStamp, Guid newGuid, string name, string info, object name2, object categoryId, int priority)
        {
            MessageTimeStamp = messageTimeStamp;
            NewGuid = newGuid;
            Name = name;
            Info = info;
            Name2 = name2;
            CategoryId = categoryId;
            Priority = priority;
        }

        public object MessageTimeStamp { get; set; }
        public Guid NewGuid { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public object Name2 { get; set; }
        public object CategoryId { get; set; }
        public int Priority { get; set; }

    }
}
