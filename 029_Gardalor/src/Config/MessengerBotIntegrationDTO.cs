using System;

namespace Gardalor.MessengerBotIntegrationDTO
{
    /// <summary>Settings of the messenger bot; empty until a bot is set up.</summary>
    [Serializable]
    public class BotServiceSettings
    {
        /// <summary>The system's token at the bot service (empty: none given yet).</summary>
        public Guid SystemToken { get; set; }

        /// <summary>The company's account at the bot service.</summary>
        public AccountCredential CompanyAccount { get; set; } = new AccountCredential();

        /// <summary>The proxy the bot service is reached through.</summary>
        public Gardalor.Config.MonitoringProxySettings ProxySettings { get; set; } = new Gardalor.Config.MonitoringProxySettings();

        public bool IsBotServiceIntegrationDisabled { get; set; }
    }

    /// <summary>An account at the bot service: its login and the hash of its password.</summary>
    [Serializable]
    public class AccountCredential
    {
        public string UserName { get; set; }

        public string PasswordHash { get; set; }

        public override bool Equals(object obj)
        {
            return obj is AccountCredential other && other.UserName == UserName && other.PasswordHash == PasswordHash;
        }

        public override int GetHashCode()
        {
            return (UserName ?? string.Empty).GetHashCode() ^ (PasswordHash ?? string.Empty).GetHashCode();
        }
    }
}
