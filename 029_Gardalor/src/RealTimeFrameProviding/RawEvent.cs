 /*
  * Abstract serializable base for events that stamps each instance with the UTC time it was built.
  * Subclasses may override the description and attachments, which default to empty text and null.
  */
 using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Базовый класс сырого события.
  /// </summary>
  [Serializable]
  [SerializationMarker]
  public abstract class RawEvent : IDescribable
  {
    /// <summary>
    /// OptionalField lets data saved without this field still deserialize, leaving the field at its
    /// default.
    /// </summary>
    [OptionalField]
    public DateTime EventTime;

    [OptionalField]
    public string Comment;

    protected RawEvent()
    {
      EventTime = DateTime.UtcNow;
    }

    public virtual TextCollection GetDescription(IToStringConverter converter)
    {
      return new TextCollection("");
    }

    public virtual object GetAttachments()
    {
        return null;
    }
  }
}
