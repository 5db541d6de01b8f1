/*
 * Checks a common configuration asynchronously and yields true or false.
 */
using System.Threading.Tasks;

using Gardalor.Config;

namespace AnalystConfiguration
{
    internal interface IConfigValidator
    {
        Task<bool> ValidateConfigAsync(CommonConfig config);
    }
}
