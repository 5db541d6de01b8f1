/*
 * Holds a source id, a timestamp and a direction flag. All three are set once by the constructor
 * and then only exposed through getter methods.
 */
using System;

namespace App.Archiving
{
    class ArchiveMarker
    {
        private Guid _sourceId;
        private bool _isUpDirection;
        private DateTime _currentTime;
    
        public Guid GetId()
        {
            return _sourceId;
        }

        /// <summary>
        /// This setter and the other Change methods are private and called only from the
        /// constructor, so the values cannot change after construction.
        /// </summary>
        private void ChangeSourceId(Guid value)
        {
            _sourceId = value;
        }

        public bool IsUpDirection()
        {
            return _isUpDirection;
        }

        private void ChangeIsUpDirection(bool value)
        {
            _isUpDirection = value;
        }

        public DateTime GetTimestamp()
        {
            return _currentTime;
        }

        private void ChangeCurrentTime(DateTime value)
        {
            _currentTime = value;
        }

        /// <summary>
        /// Direction defaults to up (true) when the caller omits it.
        /// </summary>
        public ArchiveMarker(Guid sourceId, DateTime currentTime, bool isUpDirection = true)
        {
            ChangeSourceId(sourceId);
            ChangeIsUpDirection(isUpDirection);
            ChangeCurrentTime(currentTime);
        }
    }
}
