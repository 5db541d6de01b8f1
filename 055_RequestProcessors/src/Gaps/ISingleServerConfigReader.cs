using System;

namespace Gardalor.ConfigProviding
{
    public interface ISingleServerConfigReader
    {
    }
}
