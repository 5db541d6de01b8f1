using System;

namespace Gardalor.Config
{
    public interface ILicenseParametersReader
    {
    }
}
