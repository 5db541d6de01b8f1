using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Config;

namespace App.Client
{
  /// <summary>
  /// Keeper of the server's channels, filled from the channels config on ApplyChanges: the enabled
  /// ones (read under GetChannelsLock), the disabled ones, and the change lists the config apply
  /// fills. CheckLicense puts the server into LicenseError when no licence is found or the enabled
  /// channels exceed the licensed cameras; a later change of the licence parameters is reported to
  /// the licence-changed and restart-channels handlers.
  /// </summary>
  internal class ChannelsManager : AppServices.IChannelsManager
  {
    private readonly object _channelsLock = new object();
    private readonly IChannelsConfigReader _channelsConfigReader;
    private readonly ILicenseParametersReader _licenseParametersReader;
    private readonly AppServices.ManagedServiceBase _serviceBase;
    private readonly Abstractions.ComponentLogger _log = AppServices.Logger.GetLogger("Channels");
    private readonly List<SecChannel> _channels = new List<SecChannel>();
    private readonly List<SecChannel> _disabledChannels = new List<SecChannel>();
    private readonly List<SecChannel> _remoteChannels = new List<SecChannel>();
    private readonly List<SecChannel> _changedChannels = new List<SecChannel>();
    private readonly List<SecChannel> _changedReplicationChannels = new List<SecChannel>();
    private readonly List<SecChannel> _changedAnalyticsChannels = new List<SecChannel>();
    private volatile bool _firstStart = true;
    private volatile bool _restartRequired;
    private LicParams _checkedLicense;
    private Action _licenseChanged;
    private Action _restartChannels;

    public ChannelsManager(IChannelsConfigReader channelsConfigReader, ILicenseParametersReader licenseParametersReader,
      AppServices.ManagedServiceBase serviceBase)
    {
      _channelsConfigReader = channelsConfigReader ?? throw new ArgumentNullException(nameof(channelsConfigReader));
      _licenseParametersReader = licenseParametersReader ?? throw new ArgumentNullException(nameof(licenseParametersReader));
      _serviceBase = serviceBase ?? throw new ArgumentNullException(nameof(serviceBase));
    }

    public object GetChannelsLock() => _channelsLock;

    public List<SecChannel> GetChannels() => _channels;

    public List<SecChannel> GetDisabledChannels() => _disabledChannels;

    public List<SecChannel> GetRemoteChannels() => _remoteChannels;

    public List<SecChannel> GetChangedChannels() => _changedChannels;

    public List<SecChannel> GetChangedReplicationChannels() => _changedReplicationChannels;

    public List<SecChannel> GetChangedAnalyticsChannels() => _changedAnalyticsChannels;

    public bool IsFirstStart() => _firstStart;

    public bool IsRestartRequired() => _restartRequired;

    public void SetRestartRequired(bool value) => _restartRequired = value;

    public void StartAllChannels()
    {
      ApplyChanges();
      _firstStart = false;
      _log.Info("Channels started: " + _channels.Count + ", disabled: " + _disabledChannels.Count + ".");
    }

    public void RestartChannels()
    {
      ApplyChanges();
      _log.Info("Channels restarted: " + _channels.Count + ", disabled: " + _disabledChannels.Count + ".");
    }

    /// <summary>
    /// Takes the channels of the current config; the change lists start empty again.
    /// </summary>
    public void ApplyChanges()
    {
      var all = (_channelsConfigReader.SecChannels ?? Enumerable.Empty<SecChannel>()).Where(x => x != null).ToList();
      lock (_channelsLock)
      {
        _channels.Clear();
        _channels.AddRange(all.Where(x => !x.IsDisabled));
        _disabledChannels.Clear();
        _disabledChannels.AddRange(all.Where(x => x.IsDisabled));
      }

      _changedChannels.Clear();
      _changedReplicationChannels.Clear();
      _changedAnalyticsChannels.Clear();
    }

    public void CheckLicense()
    {
      var parameters = _licenseParametersReader.LicenseParameters;
      var information = _licenseParametersReader.LicenseInformation;
      int enabled;
      lock (_channelsLock)
        enabled = _channels.Count;
      if (parameters == null || information == null || string.IsNullOrEmpty(information.LicenseId))
      {
        _log.Info("Licence check: no licence found.");
        _serviceBase.SetServerState(ServerStates.LicenseError);
      }
      else if (enabled > parameters.MaxCameras)
      {
        _log.Info("Licence check: " + enabled + " channels, the licence allows " + parameters.MaxCameras + ".");
        _serviceBase.SetServerState(ServerStates.LicenseError);
      }

      var previous = _checkedLicense;
      _checkedLicense = parameters;
      if (previous != null && parameters != null && parameters.IsLicenseParamsChanged(previous))
      {
        _licenseChanged?.Invoke();
        _restartChannels?.Invoke();
      }
    }

    public void SetLicenseChangedHandler(Action handler) => _licenseChanged = handler;

    public void SetRestartChannelsHandler(Action handler) => _restartChannels = handler;
  }
}
