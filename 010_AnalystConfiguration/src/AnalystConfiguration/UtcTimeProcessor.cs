/*
 * Returns the current UTC time as text, formatted with the fixed ru-RU culture so the output does
 * not depend on the server's own culture settings.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Globalization;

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
    using AppEnvironment;

    public class UtcTimeProcessor : ConfigCommandProcessorBase
    {
        /// <summary>
        /// ToString with this culture uses its general pattern: day, month and year separated by
        /// dots, then a 24-hour time.
        /// </summary>
        private readonly CultureInfo RuCulture = CultureInfo.GetCultureInfo("ru-RU");

        public UtcTimeProcessor(ICommonConfigReader configReader) : base(configReader)
        {
        }

        protected override object ExecuteInternal(ExecutionContext context)
        {
            return (DateTime.UtcNow).ToString(RuCulture);
        }
    }
}
