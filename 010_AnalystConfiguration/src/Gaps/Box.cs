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

        public Box(object getServerAttachmentStatus)
        {
            GetServerAttachmentStatus = getServerAttachmentStatus;
        }

        public object GetServerAttachmentStatus { get; set; }

        // <gen>
        public ServerAttachmentStatus Value { get; set; }
        // </gen>
    }
}
