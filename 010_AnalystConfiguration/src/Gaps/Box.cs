using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor
{
    [Serializable]

    public class Box<T>
    {
        public Box()
        {
        }

        public Box(dynamic getServerAttachmentStatus)
        {
            GetServerAttachmentStatus = getServerAttachmentStatus;
        }

        public dynamic GetServerAttachmentStatus { get; set; }

        // <gen>
        public ServerAttachmentStatus Value { get; set; }
        // </gen>
    }
}
