/*
 * Builds a map from each person in storage's binary data to one recognizability flag per stored
 * face index, and returns it as a status result. There is no check here that storage is loaded. If
 * building the map throws, the error is logged and an empty map is still returned. Cancellation
 * and outer failures return an empty patterns result instead.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FaceRecognition.Commands;
using FaceRecognition.Common;

namespace FaceStorage
{
	internal class GetFaceStatusCommandExecutor : FaceCommandExecutorBase
	{
		protected override async Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext context, IFaceProcessor environment)
		{
			try
			{
				if (context.IsCancellationRequested())
				{
					return new GetFacePatternsCommandResult(new System.Collections.Generic.Dictionary<System.Guid, FacePatterns>(), true, true, "");
				}
				// Starts empty so that a failure in the projection below still returns a valid,
				// empty map.
				System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<bool>> statusesContainer = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<bool>>();
				try
				{
					// The first ToDictionary maps each person to its records' compressed indices.
					// The second turns those into a list of IsRecognizableFace values in record
					// order. For example, two records, recognizable then not, give [true, false].
					statusesContainer = context.GetStorage().GetBinaryData().ToDictionary((System.Collections.Generic.KeyValuePair<System.Guid, System.Collections.Generic.List<FaceRecognition.Common.FaceRecordBinaryData>> x) => x.Key, (System.Collections.Generic.KeyValuePair<System.Guid, System.Collections.Generic.List<FaceRecognition.Common.FaceRecordBinaryData>> x) => from binrayData in x.Value
						select binrayData.FaceCompressedIndex).ToDictionary((System.Collections.Generic.KeyValuePair<System.Guid, System.Collections.Generic.IEnumerable<FaceRecognition.Common.FaceCompressedIndex>> x) => x.Key, (System.Collections.Generic.KeyValuePair<System.Guid, System.Collections.Generic.IEnumerable<FaceRecognition.Common.FaceCompressedIndex>> x) => (from index in x.Value
						select index.IsRecognizableFace).ToList());
				}
				catch (Exception exception)
				{
					Diagnostics2.ErrorLogger.LogError(exception, "GetFaceStatusCommandExecutor");
				}
				return new GetFaceStatusCommandResult(statusesContainer);
			}
			catch (Exception exception2)
			{
				Diagnostics2.ErrorLogger.LogError(exception2, ((object)command).ToString());
				return new GetFacePatternsCommandResult(new System.Collections.Generic.Dictionary<System.Guid, FacePatterns>(), true, false, "");
			}
		}
	}
}
