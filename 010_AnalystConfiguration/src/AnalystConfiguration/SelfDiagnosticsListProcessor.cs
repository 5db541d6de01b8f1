/*
 * Reports the self-diagnostics issue states held for the local server as indented JSON text. It
 * takes the states from the shared IssueStateSource, converts each one to a DTO, and serializes
 * the whole list with Newtonsoft.Json, so the command result is a string rather than an object
 * graph.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
using Gardalor.RealTimeFrameProviding;
using System.Linq;
using Gardalor.SelfDiagnostics;
using Gardalor.ClientServer.SelfDiagnostics;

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
    using System.Linq;
    using AppEnvironment;

    internal class SelfDiagnosticsListProcessor : ConfigCommandProcessorBase
    {
        private readonly IssueStateSource m_rtprovider;

        public SelfDiagnosticsListProcessor(ICommonConfigReader configReader, IssueStateSource rtprovider) : base(configReader)
        {
            m_rtprovider = rtprovider;
        }

        protected override object ExecuteInternal(ExecutionContext context)
        {
            var issuesStates = this.m_rtprovider.GetLocalServerSdIssuesStates();
            var issues = issuesStates.Select(issueState => IssueStateConverter.ToDto(issueState)).ToList();
            // An empty set of states serializes to an empty JSON array, not to null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(issues, Formatting.Indented);
        }
    }
}
