/*
 * Serializable flags choosing whether fire and smoke get drawn, both true when constructed.
 */
using System;
using System.Runtime.Serialization;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    public class VisualiserParams
    {
        /// <summary>
        /// Deserialization skips initializers, so older data lacking these fields loads them as
        /// false.
        /// </summary>
        [OptionalField]
        private bool _isShowSmokeEvents = true;

        [OptionalField]
        private bool _isShowFireEvents = true;

        public bool DrawFire
        {
            get => _isShowFireEvents;
            set => _isShowFireEvents = value;
        }

        public bool DrawSmoke
        {
            get => _isShowSmokeEvents;
            set => _isShowSmokeEvents = value;
        }
    }
}
