/*
 * Holds the inputs for building a face database, plus a static logging bridge for the support
 * code. A FaceDatabaseSource is built either from face groups or from one JPEG byte array, and
 * each constructor leaves the other field null. IsFromGroups tells the consumer which getter
 * carries the data. LogBridge writes through its public Logger field only once it has been
 * assigned.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;
using PluginContracts;

namespace FaceRecognitionSupport
{
    public class FaceDatabaseSource
    {
        private readonly List<FaceGroup> _faceGroups;
        private readonly byte[] _jpg;
        private readonly int _maxCount;
        /// <summary>
        /// Not readonly because SetScaleFactor can change it after construction, and both public
        /// constructors seed it with the unknown-face threshold.
        /// </summary>
        private double _scaleFactor;
        private readonly bool _isFromGroups;

        public FaceDatabaseSource(List<FaceGroup> faceGroups, int minSuccesfulFramesCount, double unknownFaceThreshold)
        {
            _faceGroups = faceGroups;
            _jpg = null;
            _maxCount = minSuccesfulFramesCount;
            SetScaleFactor(unknownFaceThreshold);
            _isFromGroups = true;
        }

        public FaceDatabaseSource(byte[] jpg, int minSuccesfulFramesCount, double unknownFaceThreshold)
        {
            _faceGroups = null;
            _jpg = jpg;
            _maxCount = minSuccesfulFramesCount;
            SetScaleFactor(unknownFaceThreshold);
            _isFromGroups = false;
        }

        /// <summary>
        /// Used only by CreateEmpty, so both data fields stay null, the count and scale factor stay
        /// zero, and IsFromGroups reports false.
        /// </summary>
        private FaceDatabaseSource()
        {
            _isFromGroups = false;
        }

        public List<FaceGroup> GetFaceGroups()
        {
            return _faceGroups;
        }

        public byte[] GetRawData()
        {
            return _jpg;
        }

        public int GetMaxCount()
        {
            return _maxCount;
        }

        public double GetScaleFactor()
        {
            return _scaleFactor;
        }

        public void SetScaleFactor(double value)
        {
            _scaleFactor = value;
        }

        public bool IsFromGroups()
        {
            return _isFromGroups;
        }

        public static FaceDatabaseSource CreateEmpty()
        {
            return new FaceDatabaseSource();
        }
    }

    public static class LogBridge
    {

        public static PluginNamedLog Logger;
        /// <summary>
        /// Kept apart from Logger: only SetLogger writes it and only GetLogger reads it, and the
        /// Log methods below never touch it.
        /// </summary>
        private static PluginNamedLog _replicationLogger;

        public static PluginNamedLog GetLogger()
        {
            return _replicationLogger;
        }

        internal static void SetLogger(PluginNamedLog logger)
        {
            _replicationLogger = logger;
        }

        /// <summary>
        /// Each Log method checks Logger for null and otherwise forwards to a different method of
        /// it, so calls made before Logger is assigned are dropped without error.
        /// </summary>
        public static void LogError(Exception e, string message)
        {
            if (Logger != null)
                Logger.f9y57Vlv7Ml(e, message);
        }

        public static void LogError(string message)
        {
            if (Logger != null)
                Logger.JKJ57BlyxgT(message);
        }

        public static void LogWarning(string message)
        {
            if (Logger != null)
                Logger.Ycx57EqdO0J(message);
        }

        public static void LogDebug(string message)
        {
            if (Logger != null)
                Logger.VeK570Na9GU(message);
        }
    }
}
