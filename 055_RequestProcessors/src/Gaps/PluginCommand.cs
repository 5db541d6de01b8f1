using System;

namespace Gardalor
{
    public class PluginCommand
    {
    }
}
