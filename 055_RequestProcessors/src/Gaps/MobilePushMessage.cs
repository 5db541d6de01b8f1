using System;

namespace Gardalor
{
    public class MobilePushMessage
    {
    }
}
