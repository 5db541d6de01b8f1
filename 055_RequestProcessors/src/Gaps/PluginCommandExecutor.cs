using System;

namespace ServerCore
{
    public class PluginCommandExecutor
    {
    }
}
