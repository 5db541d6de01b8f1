/*
 * Defines the event types the detector raises: a learning-phase notice, a base abandoned-object
 * event carrying event id, zone id, rectangle and appearance time, its warning and alert
 * subclasses, a static-object event and a delete event keyed by object id. The attributes tell the
 * host how each type is handled: whether it is saved, offered in scenarios, sent to the archive
 * server, or exposed over ONVIF or the HTTP API. The alert alone has a localized name and tree
 * path and builds its own description text from the zone name. The warning and alert share an
 * EventSource value with the ZoneId field's zone description attribute, tying them to the same
 * analyst zones.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Common;
using PluginContracts;
using LocalizedTexts;

namespace AbandonedObject.Common
{
    /// <summary>
    /// Событие для обучения достаточному количеству кадров
    /// </summary>
    [Serializable]
    [PluginType]
    [Guid("BC1C12D2-3DAB-417A-A948-D15C1AF98521")]
    [EventNotUseInScenarios]
    public class AbandonedObjectLearningEvent : RawEvent
    {
        /// <summary>
        /// Тип фазы обучения
        /// </summary>
        public string BkgrType;
        
        /// <summary>
        /// Простое событие
        /// </summary>
        /// <param name="bkgrType"></param>
        public AbandonedObjectLearningEvent(string bkgrType)
        {
            // The learning phase type is a free string; no check is made on its value.
            BkgrType = bkgrType;
        }
    }

    /// <summary>
    /// Событие - оставленный объект
    /// </summary>
    [Serializable]
    [PluginType]
    public class AbandonedObjectEvent : RectContainingEvent
    {
        /// <summary>
        /// ID события
        /// </summary>
        [EventFieldIsUsedInHttpApi]
        [EventFieldSaveableOrScenariesUsable(4, false)]
        public Guid Id;

        /// <summary>
        /// ID зоны обнаружения
        /// </summary>
        [EventGuidDescriptionForVideoAnalystZones("EDF48EE0-55B0-75C0-93A0-98E739AA6124")]
        [EventFieldLocalizedName("BrirarelSDK.ZoneDefaultName")]
        [EventFieldSaveableOrScenariesUsable(5, false, true)]
        [EventFieldIsUsedInHttpApi]
        public Guid ZoneId;

        /// <summary>
        /// Время появления события
        /// </summary>
        [EventFieldIsUsedInOnvif]
        public DateTime AppearanceTime;

        /// <summary>
        /// Событие - оставленный объект
        /// </summary>
        /// <param name="id">Id события</param>
        /// <param name="zoneId">Id зоны</param>
        /// <param name="rect">Положение объекта</param>
        /// <param name="appearanceTime">Время появления</param>
        public AbandonedObjectEvent(Guid id, Guid zoneId, Rect rect, DateTime appearanceTime)
        {
            // Rect is inherited from RectContainingEvent; the warning and alert constructors pass
            // all four values through here unchanged.
            Id = id;
            ZoneId = zoneId;
            Rect = rect;
            // AppearanceTime is the time passed in, not the time this event object is created.
            AppearanceTime = appearanceTime;
        }
    }

    /// <summary>
    /// Событие статичного объекта
    /// </summary>
    [Serializable]
    [PluginType]
    [EventNotUseInScenarios]
    [DistributeEventOnArchiveServer(true, false)]
    public class StaticObjectEvent : RectContainingEvent
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid Id;

        /// <summary>
        /// Событие статичного объекта
        /// </summary>
        /// <param name="rect">Положение</param>
        /// <param name="id">Id</param>
        public StaticObjectEvent(Rect rect, Guid id)
        {
            // Carries only a position and an id, with no zone or time.
            Rect = rect;
            Id = id;
        }
    }

    /// <summary>
    /// Событие предупреждения о наличии оставленного объекта
    /// </summary>
    [Serializable]
    [PluginType]
    [Guid("AF3C58E2-68B4-4B7C-8C5A-F01B89B6DBC1")]
    [EventNotUseInScenarios]
    [DistributeEventOnArchiveServer(true, false)]
    [EventSource("EDF48EE0-55B0-75C0-93A0-98E739AA6124")]
    public class AbandonedObjectWarningEvent : AbandonedObjectEvent
    {
        /// <summary>
        /// Событие предупреждения о наличии оставленного объекта
        /// </summary>
        public AbandonedObjectWarningEvent(Guid id, Guid zoneId, Rect rect, DateTime appearanceTime) 
            : base(id, zoneId, rect, appearanceTime){}
    }

    /// <summary>
    /// Событие тревоги оставленного объекта
    /// </summary>
    [Serializable]
    [PluginType]
    [Guid("D99A411F-D0A6-42C4-B320-3C2DD0AA0821")]
    [EventLocalizedName("Plugins.AbandonedObject.AbandonedObjectEventName")]
    [EventTreePath("EventTree.Analysers")]
    [EventSaveable(EventSaveMode.Both, "AbandonedObject", EventGenerationFrequency.AlmostEveryFrame)]
    [EventIsUsedInOnvif("tns1:VideoAnalytics/AbandonedObjectDetected")]
    [EventIsUsedInHttpApi]
    [DistributeEventOnArchiveServer(true, false)]
    [EventSource("EDF48EE0-55B0-75C0-93A0-98E739AA6124")]
    public class AbandonedObjectAlertEvent : AbandonedObjectEvent
    {
        /// <summary>
        /// Событие тревоги оставленного объекта
        /// </summary>
        public AbandonedObjectAlertEvent(Guid id, Guid zoneId, Rect rect, DateTime appearanceTime) 
            : base(id, zoneId, rect, appearanceTime)
        {
        }

        /// <summary>
        /// Получить описание события
        /// </summary>
        /// <param name="converter">Конвертер</param>
        /// <returns>Описание события</returns>
        public override TextCollection GetDescription(IToStringConverter converter)
        {
            // When the zone id cannot be resolved to a zone name for the channel, a fallback text
            // from Fallbacks is used, so a description is always produced.
            if (!converter.TryConvertToVideoAnalystZoneNameWithPredifiendChannelId(ZoneId, out var zoneName))
                zoneName = Fallbacks.TCfWqvhWD1F();

            // Produces one line: the localized zone label, a colon, then the zone name in double
            // quotes.
            return new TextCollection($"{Strings.ZoneNames.ZoneLabel()}: \"{zoneName}\"");
        }
    }

    /// <summary>
    /// Событие удаления обнаруженных объектов
    /// </summary>
    [Serializable]
    [PluginType]
    [Guid("04FAB4A0-504D-4485-890F-E99E2F3A0851")]
    [EventNotUseInScenarios]
    [DistributeEventOnArchiveServer(true, false)]
    public class AbandonedObjectDeleteEvent : RawEvent
    {
        /// <summary>
        /// Id объекта
        /// </summary>
        public Guid ObjectId;

        /// <summary>
        /// Событие для удаления объектов
        /// </summary>
        /// <param name="objectId">Id объекта</param>
        public AbandonedObjectDeleteEvent(Guid objectId)
        {
            // Only the object id is carried; there is no zone, rectangle or time.
            ObjectId = objectId;
        }
    }
}
