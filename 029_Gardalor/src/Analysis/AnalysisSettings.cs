/*
 * Holds the six perspective values X1, Y1, H1, X2, Y2 and H2 as a serializable settings object. An
 * extension method builds it from a BasePerspectiveInitialiseSettings.
 */
namespace Gardalor.Analysis
{
    using Gardalor.Common;
    using System;

    /// <summary>
    /// Настройки перспективы.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class PerspectiveSettings
    {
        public double X1;
        public double Y1;
        public double H1;
        public double X2;
        public double Y2;
        public double H2;
    }
}

namespace Gardalor.Common
{
    using Gardalor.Analysis;

    public static class PerspectiveSettingsExtensions
    {
        /// <summary>
        /// Copies each field by its matching name into a new object. obj must not be null, since
        /// its members are read directly.
        /// </summary>
        public static PerspectiveSettings ToPerspectiveSettings(this Analysis.BasePerspectiveInitialiseSettings obj)
        {
            return new PerspectiveSettings()
            {
                H1 = obj.H1,
                H2 = obj.H2,
                X1 = obj.X1,
                X2 = obj.X2,
                Y1 = obj.Y1,
                Y2 = obj.Y2
            };
        }
    }
}
