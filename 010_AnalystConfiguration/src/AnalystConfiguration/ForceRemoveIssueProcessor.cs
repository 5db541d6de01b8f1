/*
 * Handles a request to force-remove a self-diagnostics issue. It converts the issue carried by the
 * request to an issue state, then removes that state from the shared IssueStateSource by its
 * issue, server and state ids. The registration attribute requires authentication, config and a
 * license, but not a matching version.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
using Gardalor.RealTimeFrameProviding;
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
    using AppEnvironment;

    [RequestProcessorRegInfo(NeedAuth = true, NeedSameVersion = false, NeedConfig = true, NeedLicense = true)]
    internal class ForceRemoveIssueProcessor : RequestProcessor<SelfDiagnosticsForceRemoveIssueRequest>
    {
        private readonly IssueStateSource m_realtime;

        public ForceRemoveIssueProcessor(IssueStateSource realtime)
        {
            m_realtime = realtime;
        }

        public override string ToString()
        {
            return "ForceRemoveIssueProcessor";
        }
        protected override void ProcessRequestInternal(SelfDiagnosticsForceRemoveIssueRequest request)
        {
            // A request that carries no issue returns without touching the state source and
            // without raising an error.
            if (request.SelfDiagnosticsIssue == null)
                return;
            var issueState = IssueStateConverter.FromIssue(request.SelfDiagnosticsIssue);

            // The three ids taken from the converted state together select the entry to remove.
            m_realtime.RemoveSdIssueState(issueState.IssueId, issueState.ServerId, issueState.StateId);
        }
    }
}
