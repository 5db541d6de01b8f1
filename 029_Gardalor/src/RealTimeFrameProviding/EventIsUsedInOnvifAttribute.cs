 using System;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Класс атрибута, указывающего, что данное событие нужно обрабатывать в ONVIF.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  public sealed class EventIsUsedInOnvifAttribute : Attribute
  {
    public EventIsUsedInOnvifAttribute(params string[] onvifEventTopics)
    {
      // May be an empty array when no topics are listed; the array is exposed as is, not copied.
      OnvifEventTopics = onvifEventTopics;
    }

    /// <summary>
    /// Список имен топиков ONVIF, определяет типы событий, соответствующие данному сообщению.
    /// </summary>
    public string[] OnvifEventTopics { get; }
  }
}
