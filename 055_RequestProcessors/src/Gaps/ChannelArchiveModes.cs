using System;

namespace Logging
{
    public enum ChannelArchiveModes
    {
    }
}
