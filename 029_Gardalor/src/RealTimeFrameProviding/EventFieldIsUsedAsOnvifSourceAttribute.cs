 using System;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Класс атрибута, указывающего, что данное поле нужно использовать как Source в
  /// структуре OnvifSourceType
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public sealed class EventFieldIsUsedAsOnvifSourceAttribute : Attribute
  {
  }
}
