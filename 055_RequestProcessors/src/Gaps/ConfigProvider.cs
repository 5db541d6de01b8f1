using System;

namespace ServerCore
{
    public class ConfigProvider
    {
    }
}
