/*
 * Reports whether stored face indices need updating. It counts persons whose records all use the
 * Since34 index version against those that do not. Only the two instance ids below are counted.
 * Any other instance gets a false flag and zero counts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FaceRecognition.Commands;
using FaceRecognition.Common;

namespace FaceStorage
{
	internal class NeedUpdateIndicesCommandExecutor : FaceCommandExecutorBase
	{
		protected override async Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext context, IFaceProcessor environment)
		{
			try
			{
				IFaceDataStore faceDatabaseProvider = context.GetStorage();
				if (faceDatabaseProvider == null)
				{
					// A missing storage and a thrown exception both report int.MinValue for both
					// counts.
					return new NeedUpdateIndicesCommandResult(false, int.MinValue, int.MinValue, true, false, "FaceDatabaseProvider is null.");
				}
				if (context.GetInstanceId() != Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613") && context.GetInstanceId() != Guid.Parse("BB3B38A2-22D4-41B1-A577-32F2CF109F2B"))
				{
					return new NeedUpdateIndicesCommandResult(false, 0, 0, false, false, null);
				}
				System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.List<FaceRecognition.Common.FaceRecordBinaryData>> dictionary = faceDatabaseProvider.GetBinaryData();
				// All is true on an empty list, so a person with no records counts as up to date.
				// With five persons of which three are fully Since34, num is 3, num2 is 2, and the
				// first flag is true.
				int num = dictionary.Values.Count((System.Collections.Generic.List<FaceRecognition.Common.FaceRecordBinaryData> binaryDataList) => binaryDataList.All((FaceRecognition.Common.FaceRecordBinaryData binaryData) => binaryData.FaceCompressedIndex.Version == IndexVersion.Since34));
				int num2 = dictionary.Count - num;
				return new NeedUpdateIndicesCommandResult(num2 > 0, num, num2, false, false, null);
			}
			catch (Exception exception)
			{
				Diagnostics2.ErrorLogger.LogError(exception, ((object)command).ToString());
				return new NeedUpdateIndicesCommandResult(false, int.MinValue, int.MinValue, true, false, "Failed to update database! Check logs for more info.");
			}
		}
	}
}
