using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class SendEmailAction
    {
        // <gen>
        public String AdressFrom { get; set; }
        public String AdressTo { get; set; }
        public String MailMessage { get; set; }
        public Boolean AttachFrame { get; set; }
        public Int32 ServerIndex { get; set; }
        public Boolean UseFrameFromArchive { get; set; }
        // </gen>
    }
}
