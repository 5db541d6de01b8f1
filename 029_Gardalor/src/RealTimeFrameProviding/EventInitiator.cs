 using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Описывает тот, кто инициализовал событие.
  /// </summary>
  [Serializable]
  [SerializationMarker]
  public abstract class EventInitiator : IDescribable, IEquatable<EventInitiator>
  {
    /// <summary>
    /// Вспомогательное поле, которое позволит добавить в список поле с типом назначения.
    /// </summary>
    [OptionalField] public readonly EventInitiatorTypes EventInitiatorType;

    /// <summary>
    /// Вспомогательное поле, которое позволит добавить в список поле с Id назначения.
    /// </summary>
    [OptionalField] public readonly Guid EventInitiatorId;

    /// <summary>
    /// Type and id are fixed at construction and together define equality.
    /// </summary>
    protected EventInitiator(EventInitiatorTypes eventInitiatorType, Guid eventInitiatorId)
    {
      EventInitiatorType = eventInitiatorType;
      EventInitiatorId = eventInitiatorId;
    }

    public abstract TextCollection GetDescription(IToStringConverter converter);

    /// <summary>
    /// Проверяет, что объекты равны по типу и Id.
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public virtual bool Equals(EventInitiator other)
    {
      // Compares only type and id; a null argument throws a NullReferenceException.
      return EventInitiatorType.Equals(other.EventInitiatorType) && EventInitiatorId.Equals(other.EventInitiatorId);
    }
  }
}
