using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SendMessageRequest : Gardalor.ClientServer.ServerRequest
    {
        public MessengerMessage Message { get; set; }
        public Guid MonitorId { get; set; }
    }

    /// <summary>A message for operator workstations: its text and who gets it.</summary>
    [Serializable]
    public class MessengerMessage
    {
        public string Text { get; set; }
        public List<MessageRecipient> Recipients { get; set; } = new List<MessageRecipient>();
    }

    [Serializable]
    public class MessageRecipient
    {
        public Guid Id { get; set; }
    }
}
