using System;

namespace Gardalor.ClientServer
{
    public interface IGeneralConfigParamsReader
    {
    }
}
