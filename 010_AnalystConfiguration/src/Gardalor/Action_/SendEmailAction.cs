using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class SendEmailAction : IAction
    {
        public void Initialize(IActionHost host)
        {
            Host = host;
        }

        public IActionHost Host { get; private set; }

        public bool IsConfigurated => true;

        public string Description => "SendEmailAction";

        public bool IsChannelIndependent => false;

        public String AdressFrom { get; set; }
        public String AdressTo { get; set; }
        public String MailMessage { get; set; }
        public Boolean AttachFrame { get; set; }
        public Int32 ServerIndex { get; set; }
        public Boolean UseFrameFromArchive { get; set; }
    }
}
