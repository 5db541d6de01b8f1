using System;
using System.Windows;
using MacroscopSdk.Json;

namespace MotionBlur.Common
{
    /// <summary>
    /// Blur zone.
    /// </summary>
    [Serializable]
    [ObfuscateType]
    public sealed class BlurZone
    {
        #region Fields
        private readonly Point[] _polygonPoints;
        private readonly Guid _id;
        private readonly string _name;
        #endregion

        #region Construction
        /// <summary>
        /// Constructs <see cref="BlurZone"/> object.
        /// </summary>
        /// <param name="id">Unique zone id.</param>
        /// <param name="polygonPoints">Array of polygon points. (Point coordinates values normalized to 0..1. Top left is 0,0, right bottom is 1,1.</param>
        /// <param name="name">Zone's name.</param>
        public BlurZone(Guid id, Point[] polygonPoints, string name)
        {
            _id = id;
            _name = name;
            // A null polygonPoints throws here. The array is copied so that later changes to the
            // caller's array do not alter this zone.
            int pLen = polygonPoints.Length;
            _polygonPoints = new Point[pLen];
            Array.Copy(polygonPoints, _polygonPoints, pLen);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets id.
        /// </summary>
        public Guid Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets zone's name.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets points that determines zone's polygon.
        /// </summary>
        /// <remarks>Point coordinates values normalized to 0..1. Top left is 0,0, right bottom is 1,1.</remarks>
        public Point[] PolygonPoints
        {
            // Returns the stored array itself, so writes to its elements change this zone's
            // polygon.
            get { return _polygonPoints; }
        }
        #endregion
    }
}
