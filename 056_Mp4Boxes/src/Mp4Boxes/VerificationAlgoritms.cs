/*
 * DeviceVerifierBase supplies the verifier contract: IdentifyDevice rates a response, and
 * CompareTo delegates to the Comparer each subclass chooses. RegexDeviceVerifierBase only stores
 * the brand regex that regex-based verifiers test.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Gardalor.IpDevices.Discovery;

namespace Mp4Boxes
{
    public abstract class DeviceVerifierBase : IDeviceRecord, IComparable<IDeviceRecord>
    {
        protected abstract IComparer<IDeviceRecord> Comparer { get; }

        public abstract VerificationType IdentifyDevice(IDiscoveryResponse endpoint);

        public int CompareTo(IDeviceRecord other)
        {
            // A null comparer makes every record compare as equal, and comparing with itself
            // returns 0 without calling the comparer.
            if (Comparer == null || ReferenceEquals(this, other))
            {
                return 0;
            }

            return Comparer.Compare(this, other);
        }
    }

    public abstract class RegexDeviceVerifierBase : DeviceVerifierBase
    {
        /// <summary>
        /// This may be null; the regex verifiers in RegexVerifierBase then treat every brand test
        /// as no match.
        /// </summary>
        protected Regex BrandPattern;

        protected RegexDeviceVerifierBase(Regex brandPattern)
        {
            this.BrandPattern = brandPattern;
        }
    }
}
