using System;

namespace Gardalor.MessengerBotIntegrationDTO
{
    /// <summary>Settings of the messenger bot; empty until a bot is set up.</summary>
    [Serializable]
    public class BotServiceSettings
    {
    }
}
