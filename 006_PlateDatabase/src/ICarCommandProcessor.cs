/*
 * Contract for a processor that is given channel settings, a car store and a barrier event queue,
 * runs car commands asynchronously and can be stopped.
 */
using System.Threading.Tasks;
using AutoVPRSPlugin;
using CommonTools.DataQueue;
using PlateRecognition.Commands;

namespace PlateDatabase
{
    internal interface ICarCommandProcessor
    {
        void Initialize(ChannelSettings channelSettings, ICarStore store, DataQueue<CmdBarrierEvent> commandQueue);
        void Stop();
        Task<CarCommandResult> ExecuteAsync(CarCommand command);
    }
}
