using System;

namespace Gardalor.MobilePush
{
    public class MobilePushRunnableMessage
    {
    }
}
