namespace aXDAXIdGllOaXcuGlAAu
{
    /// <summary>
    /// Keeps the server's settings: saves them, makes the defaults (with the server's SSL
    /// certificate) and a new server id.
    /// </summary>
    public interface IServerSettingsStorage
    {
        void Save(Gardalor.Config.ServerSettings settings);

        Gardalor.Config.ServerSettings CreateDefaultSettings(Gardalor.Config.SslCertificate certificate);

        System.Guid GenerateServerId();
    }
}
