using System;

namespace ServerCore
{
    public class CameraStreamsInfoRequestResponse
    {
    }
}
