using System;
using System.Collections.Generic;

namespace Gardalor.Monitoring
{
    [Serializable]

    public class SerializedDataWithAuth<T>
    {
        public SerializedDataWithAuth()
        {
        }

        public SerializedDataWithAuth(dynamic monitoringUserName, string text, MonitoringStructureInfo structureInfo)
        {
            MonitoringUserName = monitoringUserName;
            Text = text;
            StructureInfo = structureInfo;
        }

        public dynamic MonitoringUserName { get; set; }
        public string Text { get; set; }
        public MonitoringStructureInfo StructureInfo { get; set; }

    }
}
