 using System;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Класс атрибута, указывающего, к какому обработчику/процессору событий относится данный класс события.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class EventProcessorConfiguratorAttribute : Attribute
  {
    /// <summary>
    /// Уникальный идентификатор типа обработчика событий.
    /// </summary>
    public Guid EventProcessorTypeId { get; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="eventProcessorTypeId">Уникальный идентификатор типа обработчика событий.</param>
    public EventProcessorConfiguratorAttribute(string eventProcessorTypeId)
    {
      // The id string must parse as a GUID, otherwise reading the attribute throws.
      EventProcessorTypeId = Guid.Parse(eventProcessorTypeId);
    }
  }
}
