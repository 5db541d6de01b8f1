/*
 * Holds a Guid and five perspective values (X1, Y1, H1, X2, Y2). They are fixed by the constructor
 * and read back through getter methods rather than properties.
 */
namespace Gardalor.Common
{
    using System;

    public class PerspectiveCalibration
    {
        private readonly Guid _id;
        private readonly double _x1;
        private readonly double _y1;
        private readonly double _h1;
        private readonly double _x2;
        private readonly double _y2;
        public PerspectiveCalibration(Guid id, double x1, double y1, double h1, double x2, double y2)
        {
            _id = id;
            _x1 = x1;
            _y1 = y1;
            _h1 = h1;
            _x2 = x2;
            _y2 = y2;
        }

        /// <summary>
        /// Each getter is a plain method marked SpecialName, so callers invoke it, as in
        /// calibration.X1(), rather than reading a property.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public Guid Id()
        {
            return _id;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double X1()
        {
            return _x1;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double Y1()
        {
            return _y1;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double H1()
        {
            return _h1;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double X2()
        {
            return _x2;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double Y2()
        {
            return _y2;
        }
    }
}
