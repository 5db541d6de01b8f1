using System;

namespace ServerCore
{
    public class SoundEncoder
    {
    }
}
