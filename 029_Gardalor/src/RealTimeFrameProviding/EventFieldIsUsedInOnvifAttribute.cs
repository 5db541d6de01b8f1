 using System;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Класс атрибута, указывающего, что данное поле нужно передавать через ONVIF.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public sealed class EventFieldIsUsedInOnvifAttribute : Attribute
  {
  }
}
