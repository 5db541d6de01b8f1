/*
 * AcceptingVerifier rates every response StrongCheckPossible and has no comparer, so CompareTo
 * treats it as equal to any record. EnumVerifier keeps that accept-all rule, adds an enum Mode and
 * orders records with NumericKeyComparer.
 */
using System;
using System.Collections.Generic;

using Gardalor.IpDevices.Discovery;

namespace Mp4Boxes
{
    public class EnumVerifier : AcceptingVerifier, IEnumProvider
    {
        private readonly Enum mode;
        private readonly IComparer<IDeviceRecord> comparer = new NumericKeyComparer();
        protected override IComparer<IDeviceRecord> Comparer
        {
            get { return comparer; }
        }

        public Enum Mode
        {
            get { return mode; }
        }

        public EnumVerifier(Enum mode)
        {
            this.mode = mode;
        }
    }

    public class AcceptingVerifier : DeviceVerifierBase
    {
        protected override IComparer<IDeviceRecord> Comparer
        {
            get { return null; }
        }

        /// <summary>
        /// The endpoint is not inspected at all.
        /// </summary>
        public override VerificationType IdentifyDevice(IDiscoveryResponse endpoint)
        {
            return VerificationType.StrongCheckPossible;
        }
    }
}
