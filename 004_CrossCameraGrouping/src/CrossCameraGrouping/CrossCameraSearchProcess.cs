/*
 * Supplies Timing.CrossCameraProcessBase with a CrossCameraTrackingProcessStepRequest; the
 * constructor forwards its search parameters and server to the base unchanged.
 */
using Gardalor;
using Gardalor.Analysis;
using Gardalor.Analysis.CrossCameraTracking;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;

namespace CrossCameraGrouping
{
	internal class CrossCameraSearchProcess : Timing.CrossCameraProcessBase
	{
		public CrossCameraSearchProcess(InteractiveSearchParams searchParams, SecServer server) : base(searchParams, server)
		{
		}

		/// <summary>
		/// Arguments pass through as given, with the auth info placed before the search parameters.
		/// </summary>
		protected override ServerRequest CreateRequest(ServerUrls urls, InteractiveSearchParams searchParams, AuthInfo authInfo, ArchiveTypes archiveType)
		{
			return new CrossCameraTrackingProcessStepRequest(urls, authInfo, searchParams, archiveType);
		}
	}
}
