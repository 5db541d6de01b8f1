/*
 * Marks streams statistics as waiting or ready, numbered from one, not zero.
 */
namespace Gardalor.ClientServer.Dto
{
    public enum StreamsStatisticsStatus { Waiting = 1, Ready = 2 };
}
