using System;
using System.Collections.Generic;

namespace Gardalor.Serialization
{
    [Serializable]

    public class ArchiveMarkEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public ArchiveMarkEvent()
        {
        }

        public ArchiveMarkEvent(dynamic messageTimeStamp, Guid newGuid, string name, string info, dynamic name2, dynamic categoryId, int priority)
        {
            MessageTimeStamp = messageTimeStamp;
            NewGuid = newGuid;
            Name = name;
            Info = info;
            Name2 = name2;
            CategoryId = categoryId;
            Priority = priority;
        }

        public dynamic MessageTimeStamp { get; set; }
        public Guid NewGuid { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public dynamic Name2 { get; set; }
        public dynamic CategoryId { get; set; }
        public int Priority { get; set; }

    }
}
