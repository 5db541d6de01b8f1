/*
 * Obsolete serializable settings holding two reference points (X1, Y1 and X2, Y2), each with a
 * height value (H1, H2). The parameterless constructor leaves all six at zero, while the other
 * constructor fills them through the abstract SetSettings that subclasses implement.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using Gardalor.Common;

namespace Gardalor.Analysis
{
    [Serializable]
    [Obsolete("BasePerspectiveInitialiseSettings is deprecated! Use PerspectiveSettings instead")]
    [SerializationMarker]
    public abstract class BasePerspectiveInitialiseSettings
    {
        public double X1;
        public double Y1;
        public double H1;

        public double X2;
        public double Y2;
        public double H2;

        public BasePerspectiveInitialiseSettings()
        { }

        /// <summary>
        /// SetSettings is virtual, so a subclass override runs before that subclass's own
        /// constructor body and must not depend on fields that body sets.
        /// </summary>
        public BasePerspectiveInitialiseSettings(Size frameSize, Point screenStartPoint1, double screenH1, Point screenStartPoint2, double screenH2)
        {
            SetSettings(frameSize, screenStartPoint1, screenH1, screenStartPoint2, screenH2);
        }

        public abstract void SetSettings(Size frameSize, Point screenStartPoint1, double screenH1, Point screenStartPoint2, double screenH2);
    }
}
