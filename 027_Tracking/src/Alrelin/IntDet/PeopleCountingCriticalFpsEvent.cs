/*
 * Raw event reporting a people-counting frame rate and whether that rate counts as critical; both
 * properties stay settable after construction.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace Alrelin.IntDet
{
    [Guid("84B48717-936F-4EC3-9CE0-04BCBDB255BC")]
    [Serializable]
    [IsZkAttribute]
    public class PeopleCountingCriticalFpsEvent : RawEvent
    {
        /// <summary>
        /// Takes the flag before the rate, the reverse of FpsEvent's constructor order.
        /// </summary>
        public PeopleCountingCriticalFpsEvent(bool isFpsCritical, double fps)
        {
            Fps = fps;
            IsFpsCritical = isFpsCritical;
        }

        public bool IsFpsCritical { get; set; }
        public double Fps { get; set; }
    }
}
