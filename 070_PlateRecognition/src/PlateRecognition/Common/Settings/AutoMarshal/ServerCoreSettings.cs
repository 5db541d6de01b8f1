/*
 * Bundles the core parameters, the default channel settings and the raw settings file lines into
 * one serializable object. All three are set once in the constructor and exposed only through
 * getters. The objects and the array are returned by reference, so callers can still change their
 * contents. Null arguments are stored without checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization.Json;

namespace PlateRecognition.Common.Settings.AutoMarshal
{
    [Serializable]
    public class ServerCoreSettings
    {
        private readonly CommonCoreParameters _coreParameters;
        public CommonCoreParameters CoreParameters => _coreParameters;

        private readonly AutoMarshalChannelSettings _channelDefaultSettings;
        public AutoMarshalChannelSettings ChannelDefaultSettings => _channelDefaultSettings;

        private readonly string[] _settingsFileLines;
        public string[] SettingsFileLines => _settingsFileLines;

        public ServerCoreSettings(
            CommonCoreParameters coreParameters,
            AutoMarshalChannelSettings channelDefaultSettings,
            string[] settingsFileLines
        )
        {
            _coreParameters = coreParameters;
            _channelDefaultSettings = channelDefaultSettings;
            _settingsFileLines = settingsFileLines;
        }
    }
}
