/*
 * Streams the current self-diagnostics issues to the client as one list. _PrepareDataForSending
 * converts every issue state from the source into a DTO, queues the list as a single item and
 * marks the work done. _Initialize and _Release do nothing.
 */
using CommonTools.DataQueue;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.SelfDiagnostics;
using Gardalor.SelfDiagnostics;
using AppEnvironment;

namespace AnalystConfiguration
{
	[RequestProcessorRegInfo(
		NeedSameVersion = true,
		NeedLicense = true, 
		NeedAuth = true,
		NeedConfig = false,
		CanExecuteWhenIncorrectState = true)]
	internal class SelfDiagnosticsIssuesRequestProcessor :
		StreamedRequestProcessor<SelfDiagnosticsGetIssuesRequest, List<SelfDiagnosticsIssue>>
	{
		private readonly IssueStateSource _issueStateSource;
		private readonly DataQueue<List<SelfDiagnosticsIssue>> _dataQueue;
		private bool _workDone;

		public SelfDiagnosticsIssuesRequestProcessor(IssueStateSource issueStateSource)
		{
			// The queue is also handed to the base as queueReader, so the list enqueued below is
			// what gets streamed.
			_dataQueue = new DataQueue<List<SelfDiagnosticsIssue>>(1,false,false);
			_issueStateSource = issueStateSource;
			queueReader = _dataQueue;
		}

		protected override void _Initialize(SelfDiagnosticsGetIssuesRequest request) { }

		protected override void _PrepareDataForSending(SelfDiagnosticsGetIssuesRequest request)
		{
			var issues = _issueStateSource.GetSelfDiagnosticsIssues()
				.Select(issueState => IssueStateConverter.ToDto(issueState))
				.ToList();
			// An empty source still queues an empty list, so the client always receives one item.
			_dataQueue.Enqueue(issues);
			// Done is set right after queuing, independent of whether the list has been read yet.
			_workDone = true;
		}

		protected override bool _WorkDone
		{
			get { return _workDone; }
		}

		protected override void _Release() { }
	}
}
