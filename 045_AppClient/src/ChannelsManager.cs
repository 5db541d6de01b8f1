extern alias a010;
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
  /// the licence-changed and restart-channels handlers. Starting the channels adds and starts the
  /// real-time channel of each enabled channel (the server's IRtChannelsController, 040's); a restart
  /// removes the running ones first.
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
    private readonly AppServices.ServiceProvider _services;

    public ChannelsManager(IChannelsConfigReader channelsConfigReader, ILicenseParametersReader licenseParametersReader,
      AppServices.ManagedServiceBase serviceBase, AppServices.ServiceProvider services)
    {
      _services = services;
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
      StartAnalysts();
      StartEventProcessors();
      StartFunctions();
      StartRtChannels();
      _log.Info("Channels started: " + _channels.Count + ", disabled: " + _disabledChannels.Count + ".");
    }

    public void RestartChannels()
    {
      ApplyChanges();
      RemoveRtChannels();
      _eventProcessors?.Dispose();
      StartEventProcessors();
      StartFunctions();
      StartRtChannels();
      ReloadScheduledReports();
      _log.Info("Channels restarted: " + _channels.Count + ", disabled: " + _disabledChannels.Count + ".");
    }

    /// <summary>Stops the running real-time channels and the channels' event processors (the server stops).</summary>
    public void StopAllChannels()
    {
      RemoveRtChannels();
      _eventProcessors?.Dispose();
    }

    /// <summary>
    /// Takes the channels of the current config; the change lists start empty again.
    /// </summary>
    public void ApplyChanges()
    {
      // A channel bound to another server is that server's: one this server backs up starts here on a take-over only.
      var serverId = ServerId();
      var config = CommonConfig();
      var all = (_channelsConfigReader.SecChannels ?? Enumerable.Empty<SecChannel>()).Where(x => x != null && !IsBoundElsewhere(x.Id, serverId, config)).ToList();
      FillReservedChannels();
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
      else if (ExcessCameraChannels(parameters).Count > 0)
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

    // The channels of this server (the common config's bindings) beyond the licensed cameras: 067's LicenseLimiter.
    private List<Guid> ExcessCameraChannels(LicParams parameters) =>
      App.Licensing.LicenseLimiter.GetExcessCameraChannels(parameters, _services.GetService<ICommonConfigController>().GetCommonConfig(),
        Gardalor.ConfigProviding.SingleServerConfigReaderExtensions.TryGetServerId(_services.GetService<Gardalor.ConfigProviding.ISingleServerConfigReader>()));

    private Gardalor.RealTimeFrameProviding.IRtChannelsController RtChannels() =>
      _services != null && _services.IsRegistered(typeof(Gardalor.RealTimeFrameProviding.IRtChannelsController))
        ? _services.GetService<Gardalor.RealTimeFrameProviding.IRtChannelsController>() : null;

    /// <summary>Adds (when new) and starts the real-time channel of each enabled channel; a channel that fails is logged and skipped.</summary>
    private void StartRtChannels()
    {
      var controller = RtChannels();
      if (controller == null)
        return;
      if (_services.IsRegistered(typeof(AppServices.IServerCore)) && _services.IsRegistered(typeof(HostHelpers.ChannelAnalysersController)))
        (_services.GetService<AppServices.IServerCore>() as ServerApplication)?.InitializeChannelEngine(_services.GetService<HostHelpers.ChannelAnalysersController>());
      List<SecChannel> channels;
      lock (_channelsLock)
        channels = _channels.ToList();
      foreach (var channel in channels)
      {
        try
        {
          if (!controller.IsRealTimeCameraChannelExist(channel.Id))
            controller.AddRtChannel(channel.Id);
          controller.StartRtChannel(channel.Id);
          _log.Info("Channel " + channel.Name + " (" + channel.Id + ") started.");
        }
        catch (Exception ex)
        {
          _log.Warn(ex, "Channel " + channel.Name + " (" + channel.Id + ") did not start.");
        }
      }
    }

    /// <summary>Starts the sessions of the analysts each enabled channel uses (the plug-ins' registered analysts), once.</summary>
    private void StartAnalysts()
    {
      if (_services == null || !_services.IsRegistered(typeof(PluginLoading.AnalystFeeder)))
        return;
      var feeder = _services.GetService<PluginLoading.AnalystFeeder>();
      var registry = _services.GetService<Gardalor.PluginHosting.PluginRegistry>();
      var configuration = PluginConfiguration();
      var archive = PluginArchive();
      List<SecChannel> channels;
      lock (_channelsLock)
        channels = _channels.ToList();
      foreach (var channel in channels)
        foreach (var analyst in channel.AttachedAnalysts.Where(id => channel.IsAnalyticEnabled(id) && registry.FindType(registry.AnalystTypes, id) != null))
        {
          try
          {
            channel.AnalystsSettings.TryGetValue(analyst, out var settings);
            feeder.Start(new[] { new PluginLoading.AnalystChannelSetting(channel.Id, analyst, settings) { Channel = channel, Configuration = configuration, Archive = archive } });
            _log.Info("Analyst " + analyst + " started on channel " + channel.Name + ".");
          }
          catch (Exception ex)
          {
            _log.Warn(ex, "Analyst " + analyst + " did not start on channel " + channel.Name + ".");
          }
        }
      ReloadScheduledReports();
    }

    private PluginLoading.ServerSystemConfiguration _pluginConfiguration;
    private PluginLoading.ServerArchiveService _pluginArchive;

    /// <summary>The server's system configuration (with its database password) the plug-ins read: one for the analysts and the functions.</summary>
    private PluginLoading.ServerSystemConfiguration PluginConfiguration() => _pluginConfiguration ?? (_pluginConfiguration =
      new PluginLoading.ServerSystemConfiguration(_services.GetService<ICommonConfigController>(), _services.GetService<AppServices.IDatabasePasswordProvider>()));

    /// <summary>The server's archive the plug-ins search: one for the analysts and the functions.</summary>
    private PluginLoading.ServerArchiveService PluginArchive() => _pluginArchive ?? (_pluginArchive =
      new PluginLoading.ServerArchiveService(ServerCore.ServerCoreAccessor.GetArchiveService, _services.GetService<ICommonConfigController>()));

    /// <summary>Schedules the config's analytic reports on the running analysts (055's report runner, started by the feeder).</summary>
    private void ReloadScheduledReports()
    {
      if (_services == null || !_services.IsRegistered(typeof(PluginLoading.AnalystFeeder)))
        return;
      try
      {
        _services.GetService<PluginLoading.AnalystFeeder>().ReloadScheduledReports(_services.GetService<ICommonConfigController>() as ICommonConfigReader,
          Gardalor.ConfigProviding.SingleServerConfigReaderExtensions.TryGetServerId(_services.GetService<Gardalor.ConfigProviding.ISingleServerConfigReader>()));
      }
      catch (Exception ex)
      {
        _log.Warn(ex, "The scheduled reports did not start.");
      }
    }

    private PluginLoading.EventProcessorHost _eventProcessors;

    /// <summary>
    /// Starts the event processors each enabled channel attaches (the plug-ins' registered ones), with the general
    /// settings the common config keeps for the processor and the channel's own settings for it.
    /// </summary>
    private void StartEventProcessors()
    {
      if (_services == null || !_services.IsRegistered(typeof(PluginLoading.PluginEventFlow)))
        return;
      var registry = _services.GetService<Gardalor.PluginHosting.PluginRegistry>();
      if (_eventProcessors == null)
        _eventProcessors = new PluginLoading.EventProcessorHost(registry, _services.GetService<PluginLoading.PluginEventFlow>().Raise);
      var pluginSettings = _services.GetService<ICommonConfigController>().GetCommonConfig()?.PluginSettings ?? new Dictionary<Guid, byte[]>();
      List<SecChannel> channels;
      lock (_channelsLock)
        channels = _channels.ToList();
      foreach (var channel in channels)
        foreach (var processor in channel.AttachedEventProcessors.Where(id => registry.FindType(registry.EventProcessorTypes, id) != null))
        {
          try
          {
            pluginSettings.TryGetValue(processor, out var general);
            channel.EventProcessorsSettings.TryGetValue(processor, out var settings);
            _eventProcessors.Start(channel.Id, processor, general, settings);
          }
          catch (Exception ex)
          {
            _log.Warn(ex, "Event processor " + processor + " did not start on channel " + channel.Name + ".");
          }
        }
    }

    /// <summary>
    /// Configures the plug-ins' server functions on each enabled channel that attaches them (AttachedAnalysts, as 010's
    /// ChannelAnalystBinding enables a plug-in on a channel) with the channel's own settings for the function (kept in
    /// AnalystsSettings under its id, as ChannelAnalystBinding stores them; a channel without them gets the function's defaults).
    /// </summary>
    private void StartFunctions()
    {
      if (_services == null || !_services.IsRegistered(typeof(PluginLoading.ServerFunctionHost)))
        return;
      var functions = _services.GetService<PluginLoading.ServerFunctionHost>();
      var registry = _services.GetService<Gardalor.PluginHosting.PluginRegistry>();
      // The plug-ins' view of the server (functions' start, plug-in REST resources): its configuration and database,
      // its event flow, the command path to the modules on a channel.
      var commands = _services.GetService<ServerCore.PluginCommandExecutor>();
      Gardalor.PluginHosting.ServerPluginContext.Set(registry, new Gardalor.PluginHosting.ServerPluginContext(
        PluginConfiguration(), _services.GetService<PluginLoading.PluginEventFlow>().Raise, commands.ExecuteCommand) { Archive = PluginArchive() });
      List<SecChannel> channels;
      lock (_channelsLock)
        channels = _channels.ToList();
      foreach (var channel in channels)
        foreach (var function in registry.FunctionTypes.Select(t => t.GUID).Where(channel.IsAnalyticEnabled))
        {
          try
          {
            channel.AnalystsSettings.TryGetValue(function, out var settings);
            functions.Configure(function, channel.Id, settings == null ? null : Gardalor.Util.SerializationHelper.Deserialize(settings));
            _log.Info("Server function " + function + " configured on channel " + channel.Name + ".");
          }
          catch (Exception ex)
          {
            _log.Warn(ex, "Server function " + function + " was not configured on channel " + channel.Name + ".");
          }
        }
    }

    /// <summary>Stops and removes every running real-time channel.</summary>
    private void RemoveRtChannels()
    {
      var controller = RtChannels();
      if (controller == null)
        return;
      foreach (var channel in controller.GetAllRealTimeCameraChannels().ToList())
      {
        try
        {
          controller.StopRtChannel(channel.ChannelId);
          controller.RemoveRtChannel(channel.ChannelId);
        }
        catch (Exception ex)
        {
          _log.Warn(ex, "Channel " + channel.ChannelId + " was not removed.");
        }
      }
    }

    private Guid ServerId() => _services != null && _services.IsRegistered(typeof(Gardalor.ConfigProviding.ISingleServerConfigReader))
      ? Gardalor.ConfigProviding.SingleServerConfigReaderExtensions.TryGetServerId(_services.GetService<Gardalor.ConfigProviding.ISingleServerConfigReader>()) : Guid.Empty;

    private CommonConfig CommonConfig() => _services != null && _services.IsRegistered(typeof(ICommonConfigController))
      ? _services.GetService<ICommonConfigController>().GetCommonConfig() : null;

    private static bool IsBoundElsewhere(Guid channelId, Guid serverId, CommonConfig config)
    {
      var bindings = config?.TryGetBindings(channelId);
      return serverId != Guid.Empty && bindings != null && bindings.ServerId != Guid.Empty && bindings.ServerId != serverId;
    }

    private ChannelReservationManager Reserving() => _services != null && _services.IsRegistered(typeof(IServerReserving))
      ? _services.GetService<IServerReserving>() as ChannelReservationManager : null;

    /// <summary>The channels of other servers this server backs up (their servers' failures are counted for them).</summary>
    private void FillReservedChannels()
    {
      var config = CommonConfig();
      var serverId = ServerId();
      if (config != null && serverId != Guid.Empty)
        Reserving()?.FillMyReservedChannels(config.GetServerReservedChannels(serverId).Where(x => IsBoundElsewhere(x.Id, serverId, config)).ToList());
    }

    /// <summary>
    /// The config storage's reserve monitor (010) takes over the channels of a failed server this server backs up and
    /// gives them back when it answers again: they start and stop here.
    /// </summary>
    public void FollowReservation(a010::EventUtilities.IServerConfigProvider provider)
    {
      FillReservedChannels();
      provider.AddServerIdChanged(StartReservedChannel);
      provider.AddChannelRemoved(StopReservedChannel);
    }

    /// <summary>Starts a taken-over channel within the licence's reserve channels (none without a key).</summary>
    public void StartReservedChannel(Guid channelId)
    {
      var controller = RtChannels();
      var reserving = Reserving();
      if (controller == null || reserving == null || !reserving.StartReserveUnavailableServers(channelId))
        return;
      try
      {
        if (!controller.IsRealTimeCameraChannelExist(channelId))
          controller.AddRtChannel(channelId);
        controller.StartRtChannel(channelId);
        _log.Info("Reserved channel " + channelId + " started.");
      }
      catch (Exception ex)
      {
        reserving.StopReserveAvailableServers(channelId);
        _log.Warn(ex, "Reserved channel " + channelId + " did not start.");
      }
    }

    /// <summary>Stops a given-back channel (its own server runs it again).</summary>
    public void StopReservedChannel(Guid channelId)
    {
      var controller = RtChannels();
      var reserving = Reserving();
      if (controller == null || reserving == null || !reserving.IsReserving(channelId))
        return;
      reserving.StopReserveAvailableServers(channelId);
      try
      {
        controller.StopRtChannel(channelId);
        controller.RemoveRtChannel(channelId);
        _log.Info("Reserved channel " + channelId + " stopped.");
      }
      catch (Exception ex)
      {
        _log.Warn(ex, "Reserved channel " + channelId + " was not stopped.");
      }
    }

    public void SetLicenseChangedHandler(Action handler) => _licenseChanged = handler;

    public void SetRestartChannelsHandler(Action handler) => _restartChannels = handler;
  }
}
