/*
 * Wraps one bool, fixed at construction; default(EnabledFlag) holds false.
 */
using System.Net.Sockets;

namespace Gardalor.Common
{
    public struct EnabledFlag
    {
        public readonly bool Value;
        public EnabledFlag(bool value)
        {
            Value = value;
        }
    }
}
