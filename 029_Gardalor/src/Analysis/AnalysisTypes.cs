namespace Gardalor.Analysis
{
    using System.Windows;
    using Gardalor.Common;
    using System;
    using Gardalor.RealTimeFrameProviding;

    /// <summary>
    /// Команда обработки события от серверного видеоаналитика.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class ProcessEventFromVideoAnalyticsServerCommand
    {
        /// <summary>
        /// Keeps the event reference exactly as passed. There is no null check, so a null event
        /// reaches whoever processes the command.
        /// </summary>
        public ProcessEventFromVideoAnalyticsServerCommand(RawEvent rawEvent)
        {
            RawEvent = rawEvent;
        }
        /// <summary>
        /// Событие от серверного видеоаналитика.
        /// </summary>
        public RawEvent RawEvent { get; }
    }

    /// <summary>
    /// Описание движущегося объекта.
    /// </summary>
    public interface IMotionObjectDescription
    {
        /// <summary>
        /// Position and size of the object within the frame, in the frame's coordinate units.
        /// </summary>
        Rect ObjectRect { get; }

        MotionObjectIndex Index { get; }

        Guid Id { get; }

        DateTime FrameTimeUtc { get; }

        IMotionObjectDescription Clone();
    }

    /// <summary>
    /// Values are explicit and skip 3. The enum is not [Flags], so a combined value such as 3 or 6
    /// has no name.
    /// </summary>
    public enum MDErrorCode
    {
        SUCCESS = 0,
        RES_INDEX_OUT_OF_RANGE = 1,
        RES_DETECTOR_NOT_READY = 2,
        RES_INTERNAL_ERROR = 4,
        // The motion detector's names: success, and a frame it cannot read.
        EV_MD_ERROR_SUCCESS = SUCCESS,
        EV_MD_ERROR_FORMAT = 8
    }

    public enum MiscObjectsSubClasses
    {
        None = 0,
        Danger = 1,
        Bag = 2,
        Animal = 3
    }

    public enum MotionMapSource
    {
        MotionDetector = 0,
        ClassifierDetector = 1
    }

    /// <summary>
    /// NoClass is -1, so the real classes start at 0. Keep Human, Vehicle and Misc at 0 to 2.
    /// </summary>
    public enum PossibleClasses
    {
        NoClass = -1,
        Human = 0,
        Vehicle = 1,
        Misc = 2,
        // Any class (the interactive search's class filters, 004).
        All = 3
    }

    /// <summary>
    /// Форматы изображения для видеоаналитиков.
    /// </summary>
    [Flags]
    public enum VAPixelFormat
    {
        BGR24 = 1,
        BGRA32 = 2,
        GRAY = 4
    }

    public enum VehicleCategories
    {
        None = 0,
        Car = 1,
        Truck = 2,
        Bus = 3,
        Train = 4,
        Motorbike = 5,
        LargeTruck = 6,
        // A detector category of its own, indexed as a car (039).
        UTurnVehicle = 7
    }
}
