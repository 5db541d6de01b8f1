extern alias rp055;
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using AppServices;
using GenerateEventCommand = rp055::ServerCore.GenerateEventCommand;

namespace App.Archiving
{
  /// <summary>
  /// Диспетчер подписок на события
  /// </summary>
  public class SystemEventSubscriptionManager : ISystemEventSubscriptionManager
  {
    #region Поля

    /// <summary>
    /// Контроллер каналов потока кадров
    /// </summary>
    private readonly IRtChannelsController _rtChannelsController;

    /// <summary>
    /// Подключение событий системы
    /// </summary>
    private readonly IRealTimeEventsSink _clientRealTimeSystemEventsChannel;

    /// <summary>
    /// Идентификаторы соединений с серверами
    /// для выполнения команд RealTime
    /// (обычно подписанные на события)
    /// </summary>
    private readonly List<Guid> _commandsDispatchers = new List<Guid>();

    /// <summary>
    /// Объект для блокировки
    /// </summary>
    private readonly object _lockObj = new object();

    #endregion

    #region Конструктор

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="rtChannelsController">Контроллер каналов</param>
    /// <param name="clientRealTimeSystemEventsChannel">Подключение событий</param>
    public SystemEventSubscriptionManager(IRtChannelsController rtChannelsController, SystemEventsChannel clientRealTimeSystemEventsChannel)
    {
      if (rtChannelsController == null) 
        throw new ArgumentNullException("rtChannelsController");
      if (clientRealTimeSystemEventsChannel == null)
        throw new ArgumentNullException("clientRealTimeSystemEventsChannel");
      _rtChannelsController = rtChannelsController;
      _clientRealTimeSystemEventsChannel = clientRealTimeSystemEventsChannel;
    }

    #endregion Конструктор

    /// <summary>
    /// Запустить команду
    /// </summary>
    /// <param name="args"></param>
    public void PublishEvent(CoreEvent args)
    {
      // System events go to the shared channel under the lock; other events go to the camera
      // channel of their id, and are dropped when that channel is missing.
      if (args.IsSystemEvent)
        lock(_lockObj)
          _clientRealTimeSystemEventsChannel.OnCoreEvent(args);
      else _rtChannelsController.GetRealTimeCameraChannel(args.ChannelId)?.ExecCommand(new GenerateEventCommand(args));
    }

    /// <summary>
    /// Разорвать подключение к серверу
    /// </summary>
    /// <param name="connectionId">Идентификатор соединения</param>
    public void Unsubscribe(Guid connectionId)
    {
      lock(_lockObj)
        UnsubscribeEventsWithoutLock(connectionId);
    }

    /// <summary>
    /// Подписаться на события с типом
    /// </summary>
    /// <param name="connectionId">Идентификатор соединения</param>
    /// <param name="systemEventType">Тип события</param>
    /// <param name="handler">Обработчик событий</param>
    public void Subscribe(Guid connectionId, Type systemEventType, NewChannelEventEventHandler handler)
    {
      if (systemEventType == null)
        throw new ArgumentNullException("systemEventType");
      if (handler == null)
        throw new ArgumentNullException("handler");
      lock(_lockObj)
      {
        // A connection holds at most one subscription: any earlier one is removed before the new
        // one, under the same lock.
        UnsubscribeEventsWithoutLock(connectionId);
        // Only events whose type GUID matches the given type are selected.
        SubscribeEvents(connectionId, SelectedItems<Guid>.CreateSelective(systemEventType.GUID), handler);
      }
    }

    /// <summary>
    /// Подписаться на события
    /// </summary>
    /// <param name="connectionId">Идентификатор соединения</param>
    /// <param name="handler">Обработчик событий</param>
    public void Subscribe(Guid connectionId, NewChannelEventEventHandler handler)
    {
      if (handler == null)
        throw new ArgumentNullException("handler");
      lock(_lockObj)
      {
        UnsubscribeEventsWithoutLock(connectionId);
        SubscribeEvents(connectionId, SelectedItems<Guid>.CreateAll(), handler);
      }
    }

    /// <summary>
    /// Close all active subscribers
    /// </summary>
    public void UnsubscribeAll()
    {
      lock(_lockObj)
      {
        foreach (var commandsDispatcher in _commandsDispatchers)
          _clientRealTimeSystemEventsChannel.UnsubscribeEvents(commandsDispatcher);
        _commandsDispatchers.Clear();
      }
    }

    /// <summary>
    /// Разорвать подключение к серверу
    /// </summary>
    /// <param name="connectionId">Идентификатор соединения</param>
    private void UnsubscribeEventsWithoutLock(Guid connectionId)
    {
      // Unknown ids are ignored, so unsubscribing twice or before subscribing does nothing.
      if (!_commandsDispatchers.Contains(connectionId))
        return;
      _clientRealTimeSystemEventsChannel.UnsubscribeEvents(connectionId);
      _commandsDispatchers.Remove(connectionId);
    }

    /// <summary>
    /// Подписаться на события
    /// </summary>
    /// <param name="connectionId">Идентификатор соединения</param>
    /// <param name="selectedItems">Типов событий</param>
    /// <param name="handler">Обработчик событий</param>
    private void SubscribeEvents(Guid connectionId, SelectedItems<Guid> selectedItems, NewChannelEventEventHandler handler)
    {
      // The id is recorded only after the channel subscription call returns; if that call throws,
      // nothing is tracked for the connection.
      _clientRealTimeSystemEventsChannel.SubscribeEvents(connectionId, new SystemEventsSubscriber(selectedItems, handler.Invoke));
      _commandsDispatchers.Add(connectionId);
    }
  }
}
