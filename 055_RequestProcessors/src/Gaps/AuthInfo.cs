using System;

namespace Gardalor
{
    public class AuthInfo
    {
    }
}
