/*
 * Holds the client's common config and replaces it on request or after a change on the server.
 * SetCommonConfig raises a cancellable CommonConfigChanging event. OnConfigChanged loads a new
 * config, first from the local holder and then from the config service, and expands its channel
 * list. It then compares the channel set with the current one, and a mismatch raises the critical
 * restart event. The _changing flag blocks nested or repeated change handling.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.Config;
using ClientsConfigPriority = Gardalor.ConfigProviding.ClientsConfigPriority;
using AppServices;
using DeviceTypes;

namespace App.Archiving
{
  /// <summary>
  /// Управление общим конфигом клиента
  /// </summary>
  public class CommonConfigManager : ICommonConfigController, ICommonConfigReader, IArchiveServerLocator
  {
    #region Поля

    private readonly ICloudConfigClient _cloudConfigClient;

    private readonly IConfigServiceFactory _configServiceFactory;

    /// <summary>
    /// Общий конфиг клиента
    /// </summary>
    private CommonConfig _commonConfig;
    /// <summary>
    /// Re-entry guard. OnConfigChanged clears it when it finishes, but after
    /// OnConfigChangedCritical it stays set until ResetChangedConfigState is called.
    /// </summary>
    private bool _changing;

    #endregion

    #region События

    /// <summary>
    /// Конфигурация изменена
    /// </summary>
    public event Action<CommonConfigChangingEventArgs> CommonConfigChanging;

    /// <summary>
    /// Конфигурация изменена с последующим перезапуском клиентов
    /// </summary>
    public event Action ConfigOnServerChangedCritical;

    /// <summary>
    /// Конфигурация изменена
    /// </summary>
    public event Action ConfigOnServerChanged;

    #endregion

    #region Конструктор

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="cloudConfigClient">Клиент облачного конфига</param>
    /// <param name="configServiceFactory">Фабрика сервиса конфигурации</param>
    public CommonConfigManager(ICloudConfigClient cloudConfigClient, IConfigServiceFactory configServiceFactory)
    {
      _cloudConfigClient = cloudConfigClient;
      _configServiceFactory = configServiceFactory;
    }

    #endregion Конструктор
    
    /// <summary>
    /// Общий конфиг клиента загружен
    /// </summary>
    public bool ConfigExists => _commonConfig != null;
    
    /// <summary>
    /// Получить общий конфиг
    /// </summary>
    public CommonConfig GetCommonConfig()
    {
      // Callers must load a config before reading it; until then this throws.
      if (_commonConfig == null)
        throw new CommonConfigNotFoundException();
      return _commonConfig;
    }

    /// <summary>
    /// Установить полностью общий конфиг
    /// </summary>
    /// <param name="value">Конфиг</param>
    public void SetCommonConfig(CommonConfig value)
    {
      // True only when no config is loaded yet. The first assignment is simply stored; later ones
      // run OnConfigChanged, which loads a config and replaces the value just set.
      bool changing = _commonConfig == null;
      // Handlers see the old and the new config and can set CancelChange to keep the old one.
      var e = new CommonConfigChangingEventArgs(_commonConfig, value);
      if (CommonConfigChanging != null)
        CommonConfigChanging(e);
      if (e.CancelChange)
        return;
      _commonConfig = value;
      if (!changing)
        OnConfigChanged();
    }

    /// <summary>
    /// Обработка изменения конфига на сервере - с последующим перезапуском клиента
    /// </summary>
    public void OnConfigChangedCritical()
    {
      // After the first critical change, further critical and normal changes are ignored until the
      // flag is reset.
      if (_changing)
        return;
      _changing = true;
      ErrorLogger.GetDefaultLogger().Info("Application restarted due to config change");
      if (ConfigOnServerChangedCritical != null)
        ConfigOnServerChangedCritical();
    }
    
    /// <summary>
    /// Обработка изменения конфига на сервере
    /// </summary>
    public void OnConfigChanged()
    {
      if (_changing)
        return;
      _changing = true;
      // The config in use before the reload, whose channels the new config is compared against.
      var applyingConfig = _commonConfig;
      // Загружаем получаемый конфиг 
      CommonConfig newCommonConfig = GetActiveConfig();
      // The flag is cleared here so a later change can try the reload again.
      if (newCommonConfig == null)
      {
        // Если по каким-то причинам не не получен, то пропускаем
        _changing = false;
        return;
      }
      
      var channelsDeletedOrAddedInConfigErrorsRepository = ErrorLogger.GetLogger("ChannelsDeletedOrAddedInConfig");

      channelsDeletedOrAddedInConfigErrorsRepository.Info("An attempt to update the overall configuration without rebooting.");
      
      //раздуваем конфигурацию каналов
      var configLocalizer = new LocalConfig();
      // The received channel config is expanded into local channel config before the comparison.
      configLocalizer.Initialize(newCommonConfig);
      newCommonConfig.SetChannelsConfig(configLocalizer.ConstructLocalChannelsConfig(newCommonConfig.ChannelsConfig, true, true));

      // _commonConfig must already be set, because applyingConfig.ChannelsConfig is read here.
      if (!CompareChannelsConfig(applyingConfig.ChannelsConfig, newCommonConfig.ChannelsConfig))
      {
        // Если получили новую конфигурацию, в которой не совпадет число каналов, то в любом случае делаем перезапуск без обработки
        var channelsToServersBindingsChangedProcessErrorsRepository = ErrorLogger.GetLogger("ChannelsToServersBindingsChangedProcess");
        channelsToServersBindingsChangedProcessErrorsRepository.Info("Channel configurations do not match - customer reboot");
        // The flag is cleared first so that OnConfigChangedCritical does not skip itself.
        // Afterward the new config is still stored, the flag is cleared again and
        // ConfigOnServerChanged is still raised.
        _changing = false;
        OnConfigChangedCritical();
      }
      _commonConfig = newCommonConfig;

      _changing = false;

      // Процесс завершен - сообщаем, что конфигурация изменена
      if (ConfigOnServerChanged != null)
        ConfigOnServerChanged();
    }

    /// <summary>
    /// Сбросить состояние перезапуска
    /// </summary>
    public void ResetChangedConfigState()
    {
      // Allows OnConfigChanged and OnConfigChangedCritical to run again after a critical change.
      _changing = false;
    }

    /// <summary>
    /// Выполнить метод, синхронизированный с колбеком
    /// </summary>
    /// <param name="action">Метод, кторый выполняется</param>
    public void SynchronizedBlock(Action action)
    {
      if (action == null)
        throw new ArgumentNullException(nameof(action));
      // The action runs at once on the calling thread, and this method takes no lock.
      action();
    }

    #region Support Methods

    private CommonConfig GetActiveConfig()
    {
      // The local holder is asked first. Any result that is not a timeout ends the search: it
      // returns the config if one single config is available and null otherwise. Only a timeout
      // falls through to the config service, and an exception returns null.
      ConfigRequestContext context = AppSession.GetConfigRequestContext();
      try
      {
        var configHolderResult = _cloudConfigClient.GetCommonConfigFromLocalHolder(context);

        if (!configHolderResult.IsTimeout())
          return configHolderResult.IsSingleConfigAvailable() ? configHolderResult.GetSingleConfig() : null;
      }
      catch (Exception eror)
      {
        ErrorLogger.ErrorInOperation(eror, "Error on receive cloud config from ClientConfigHolder");
        return null;
      }
      return GetConfigFromConfigSrv(context);
    }

    private CommonConfig GetConfigFromConfigSrv(ConfigRequestContext context)
    {
      CommonConfig resultConfig = null;
      // The config service address comes from the cloud server IP in the request context.
      var connectionParameters = new ServerUrls(context.GetServerCloudIp());
      try
      {
        // A ConfigProviderException is swallowed, so the method returns null and OnConfigChanged
        // skips the update.
        resultConfig = _configServiceFactory.GetSingleUserConfigProvider(connectionParameters, context.GetAuthInfo())
                       .GetSingleUserConfig(ClientsConfigPriority.FromConfigSrv);
      }
      catch (ConfigProviderException)
      {
      }
      return resultConfig;
    }

    private bool CompareChannelsConfig(ChannelsConfig oldChannelsConfig, ChannelsConfig newChannelsConfig)
    {
      var channelsToServersBindingsChangedProcessErrorsRepository = ErrorLogger.GetLogger("ChannelsToServersBindingsChangedProcess");

      // A count mismatch fails the comparison at once; for example, 4 old channels against 5 new
      // ones returns false.
      if (oldChannelsConfig.SecChannelsCount != newChannelsConfig.SecChannelsCount)
      {
        channelsToServersBindingsChangedProcessErrorsRepository.Info(String.Format("The number of channels in the configurations do not coincide (old: {0}New: {1}) - Need a reboot of customers", oldChannelsConfig.SecChannelsCount, newChannelsConfig.SecChannelsCount));
        return false;
      }
      // With equal counts, every old channel id must exist in the new config; for example, old ids
      // {1, 2} and new ids {1, 3} fail here on id 2.
      foreach (var srvConfChannel in oldChannelsConfig.SecChannels)
      {
        if (newChannelsConfig.GetChannel(srvConfChannel.Id) == null)
        {
          channelsToServersBindingsChangedProcessErrorsRepository.Info(String.Format("There is no channel in the new configuration {0} From the old - need a reboot of customers", srvConfChannel.Id));
          return false;
        }
      }
      // The reverse check requires every new channel id to exist in the old config as well.
      foreach (var srvConfChannel in newChannelsConfig.SecChannels)
      {
        if (oldChannelsConfig.GetChannel(srvConfChannel.Id) == null)
        {
          channelsToServersBindingsChangedProcessErrorsRepository.Info(String.Format("There is no channel in the old configuration {0} From the new configuration - you need to restart customers", srvConfChannel.Id));
          return false;
        }
      }
      return true;
    }
    
    #endregion Support Methods
  }
}
