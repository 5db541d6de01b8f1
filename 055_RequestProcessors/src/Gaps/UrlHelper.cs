using System;

namespace Gardalor.Util
{
    public class UrlHelper
    {
    }
}
