/*
 * Forces the server clock to a time the caller supplies, through the clock-shift storage held in
 * the service registry.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.RealTimeFrameProviding;

namespace  AnalystConfiguration
{
    using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.RemoteClientControl;
    using Gardalor.ClientServer.RemoteClientControl.Processors;
    using Gardalor.Config;
    using Gardalor.HttpApi;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.SelfDiagnostics;
    using Newtonsoft.Json;
    using System;
    using AppEnvironment;

    public class SetTimeProcessor : ConfigCommandProcessorBase
    {
        public DateTime Time;

        public SetTimeProcessor(ICommonConfigReader configReader) : base(configReader)
        {
        }

        public override bool ValidateArguments()
        {
            // When Time is not set, it keeps the value default(DateTime), which is midnight of
            // year 1. That value fails validation here, so an omitted argument is rejected.
            return Time != default(DateTime);
        }

        protected override object ExecuteInternal(ExecutionContext context)
        {
            AnalystRegistry.GetServices().GetClockShiftStorage().ForceSetTime(this.Time);
            // Returns null because the command has no result; its only effect is the change made
            // by ForceSetTime.
            return null;
        }
    }
}
