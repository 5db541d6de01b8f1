/*
 * Base for every raw frame: a public timestamp plus the undecoded bytes.
 */
using AgentCore;
using System;

namespace Gardalor.Frames
{
    [Serializable, TrustedSerializable]
    public abstract class RawFrame
    {
        public DateTime TimeStamp;
        /// <summary>
        /// This field is left out of [Serializable] serialization, so a deserialized frame has null
        /// data.
        /// </summary>
        [NonSerialized]
        private IReferencedBytes _refData;
        public IReferencedBytes UndecodedRefData
        {
            get
            {
                return _refData;
            }
            set
            {
                _refData = value;
            }
        }
    }
}
