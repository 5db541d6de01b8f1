 using System;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Класс описания обработчика событий.
  /// </summary>
  public abstract class EventProcessor : IDisposable
  {
    /// <summary>
    /// Метод инициализации обработчика с указанным набором настроек.
    /// </summary>
    /// <param name="settings">Набор настроек.</param>
    public abstract void Initialize(ContextPair settings);

    /// <summary>
    /// Метод создания и применения набора настроек обработчика.
    /// </summary>
    /// <param name="settings">Источник данных для создания набора настроек.</param>
    /// <returns>Созданный набор настроек.</returns>
    public abstract ContextPair SetSettings(ContextPair settings);

    // ReSharper disable once MemberCanBePrivate.Global
    public Action_.GenerateEventDelegate GenerateEvent;

    /// <summary>
    /// Синхронный метод для выполненения команды.
    /// </summary>
    public ExecuteCommandExDelegate ExecuteCommandSync;

    /// <summary>
    /// Колбэк, вызываемый при приёме события в окружении.
    /// </summary>
    public ReceiveEventDelegate OnChannelEventReceived;
    
    /// <inheritdoc />
    public abstract void Dispose();
  }
}
