using System;

namespace ServerCore
{
    public class ncQTpl3gLFwb8D0Nb0Vm
    {
    }
}
