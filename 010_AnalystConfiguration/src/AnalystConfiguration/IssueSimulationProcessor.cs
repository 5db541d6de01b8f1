/*
 * Raises a simulated self-diagnostics issue for the object "HttpApi", blocks the calling thread
 * for a while, then registers the same issue code as resolved. Problem selects the case: "archive"
 * waits one second, while "highloadcpu" and "highloadmem" wait ten seconds and carry the parameter
 * "90". Any other value, including the empty default, reports nothing. The method returns null in
 * every case.
 */
using System.Threading;
using Gardalor.SelfDiagnostics.Issues;
using AppEnvironment;

namespace AnalystConfiguration
{
	class IssueSimulationProcessor : ConfigCommandProcessorBase
	{
		private readonly IssueReporter _issueReporter;
		/// <summary>
		/// Compared with ==, so matching is case-sensitive and "Archive" reports nothing.
		/// </summary>
		public string Problem = string.Empty;
		
		
		public IssueSimulationProcessor(Gardalor.Config.ICommonConfigReader commonConfigReader, IssueStateSource issueStateSource) 
			: base(commonConfigReader)
		{
			// The source must actually be an IssueReporter; any other implementation throws
			// InvalidCastException while the processor is being constructed.
			_issueReporter = (IssueReporter) issueStateSource;
		}

		protected override object  ExecuteInternal(AppEnvironment.ExecutionContext context)
		{
			if (Problem == "archive")
			{
				((IIssueReporter) _issueReporter).AddSelfDiagnosticsIssue(new IssueState(IssueCode.ArchiveIsBroken)
				{
					ObjectId = "HttpApi"
				});
				//We need to wait so we're sure these issues will go different cells
				Thread.Sleep(1000);
				((IIssueReporter) _issueReporter).RegisterSelfDiagnosticsStateIfChanged(new IssueState(IssueCode.ArchiveIsBroken)
				{
					Status = IssueStatus.Resolved,
					ObjectId = "HttpApi"
				});
			}
			else if (Problem == "highloadcpu")
			{
				((IIssueReporter) _issueReporter).AddSelfDiagnosticsIssue(new IssueState(IssueCode.OsHighLoadCpu)
				{
					ObjectId = "HttpApi",
					Parameter = 90.ToString()
				});
				// The request thread stays blocked for these ten seconds before the issue is
				// marked resolved.
				Thread.Sleep(10000);
				((IIssueReporter) _issueReporter).RegisterSelfDiagnosticsStateIfChanged(new IssueState(IssueCode.OsHighLoadCpu)
				{
					Status = IssueStatus.Resolved,
					ObjectId = "HttpApi",
					Parameter = 90.ToString()
				});
			}
			else if (Problem == "highloadmem")
			{
				((IIssueReporter) _issueReporter).AddSelfDiagnosticsIssue(new IssueState(IssueCode.OsHighLoadMem)
				{
					ObjectId = "HttpApi",
					Parameter = 90.ToString()
				});
				Thread.Sleep(10000);
				((IIssueReporter) _issueReporter).RegisterSelfDiagnosticsStateIfChanged(new IssueState(IssueCode.OsHighLoadMem)
				{
					Status = IssueStatus.Resolved,
					ObjectId = "HttpApi",
					Parameter = 90.ToString()
				});
			}
			
			
			return null;
		}
	}
}
