using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
   public enum ServerAttachmentStatus
    {
        Attached,
        NotFound,
    }
}
