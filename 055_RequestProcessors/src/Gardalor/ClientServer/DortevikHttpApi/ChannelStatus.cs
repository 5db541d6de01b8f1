/*
 * Gives the two channel states, serialized through EnumMember as the strings "working" and
 * "signal_lost".
 */
using System.Runtime.Serialization;

namespace Gardalor.ClientServer.DortevikHttpApi
{
    public enum ChannelStatus
    {
        [EnumMember(Value = "working")]
        Working = 0,

        [EnumMember(Value = "signal_lost")]
        SignalLost = 1,   
    }
}
