/*
 * Disposable client that loads an authentication certificate from raw bytes and returns the common
 * configuration matching a login and hash string.
 */
using System;

using Gardalor;

namespace AnalystConfiguration
{
    using Gardalor.Config;

    public interface IAuthConfigClient : IDisposable
    {
        void LoadAuthCertificate(byte[] bytes);

        CommonConfig GetAuthConfig(AuthInfo loginInfo, string hashString, bool getForAdministratingConsole);

        CommonConfig FindAuthConfig(AuthInfo loginInfo, string hashString);
    }
}
