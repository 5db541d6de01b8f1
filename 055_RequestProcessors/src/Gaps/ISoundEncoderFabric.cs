using System;

namespace ServerCore
{
    public interface ISoundEncoderFabric
    {
    }
}
