/*
 * Holds the connection settings for the ZKBioSecurity server: address, port, access token, HTTPS
 * switch and polling period. It derives the host string and base URL from them. Every field is
 * marked OptionalField, so serialized data that lacks a field can still be read. Equals compares
 * all five stored values.
 */
using PluginContracts;
using System;
using System.Runtime.Serialization;

namespace ZkBioSecurity.Settings.GeneralSettings;

[Serializable]
[PIvZFiJVCxbvBblq5HLd]
public class ZkBioSecurityGeneralSettings
{
    [OptionalField]
    private string _serverPath = "127.0.0.1";

    [OptionalField]
    private int _httpServerPort = 8098;

    [OptionalField]
    private string _accessToken = string.Empty;

    [OptionalField]
    private bool _isSecureConnectionEnabled;

    /// <summary>
    /// Period in milliseconds; the default 1000 means one poll per second.
    /// </summary>
    [OptionalField]
    private int _pollingPeriodMs = 1000;

    public string ServerPath
    {
        get
        {
            return _serverPath;
        }
        set
        {
            _serverPath = value;
        }
    }

    public int HttpServerPort
    {
        get
        {
            return _httpServerPort;
        }
        set
        {
            _httpServerPort = value;
        }
    }

    public string AccessToken
    {
        get
        {
            return _accessToken;
        }
        set
        {
            _accessToken = value;
        }
    }

    public bool IsSecureConnectionEnabled
    {
        get
        {
            return _isSecureConnectionEnabled;
        }
        set
        {
            _isSecureConnectionEnabled = value;
        }
    }

    public int PollingPeriodMs
    {
        get
        {
            return _pollingPeriodMs;
        }
        set
        {
            _pollingPeriodMs = value;
        }
    }

    public string Host => $"{ServerPath}:{HttpServerPort}";

    public string BaseHttpUrl => ((!IsSecureConnectionEnabled) ? "http" : "https") + "://" + Host;

    /// <summary>
    /// Compares the five stored settings one by one. Strings are compared ordinally and
    /// case-sensitively, so "LOCALHOST" differs from "localhost". This method overloads
    /// object.Equals rather than overriding it, so Equals(object) and GetHashCode keep reference
    /// behaviour.
    /// </summary>
    public bool Equals(ZkBioSecurityGeneralSettings updatedSettings)
    {
        if (updatedSettings == null)
        {
            return false;
        }
        if (ServerPath != updatedSettings.ServerPath)
        {
            return false;
        }
        if (HttpServerPort != updatedSettings.HttpServerPort)
        {
            return false;
        }
        if (AccessToken != updatedSettings.AccessToken)
        {
            return false;
        }
        if (IsSecureConnectionEnabled != updatedSettings.IsSecureConnectionEnabled)
        {
            return false;
        }
        if (PollingPeriodMs != updatedSettings.PollingPeriodMs)
        {
            return false;
        }
        return true;
    }
}
