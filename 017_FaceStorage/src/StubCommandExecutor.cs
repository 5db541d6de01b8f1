using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FaceRecognition.Commands;
using FaceRecognition.Common;

namespace FaceStorage
{
	/// <summary>
	/// Answers the portraits command: each person's portrait is the photo of its first stored
	/// pattern; persons without patterns are left out.
	/// </summary>
	internal class StubCommandExecutor : FaceCommandExecutorBase
	{
		protected override async Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext context, IFaceProcessor processor)
		{
			var portraits = new Dictionary<Guid, ImageCompressed24Bit>();
			foreach (var personId in ((GetPortraitsCommand)command).PersonIds)
			{
				var patterns = await context.GetStorage().LoadPatternsAsync(personId);
				var first = patterns?.Array.FirstOrDefault();
				if (first != null)
					portraits[personId] = first.CompressedPhoto ?? first.CompressedFrame;
			}
			return new GetPortraitsCommandResult(portraits);
		}
	}
}
