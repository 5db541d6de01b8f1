/*
 * Supplies fixed identity data for the access control analyst to the base analyst-info contract.
 * It returns the id from AnalystIds slot 15, a localization key for the name and an empty
 * description, with the same values on every call.
 */
using System;

namespace Mp4Boxes
{
	public class AccessControlAnalystInfo : ArchiveReadContext.AnalystInfoBase
	{
		private readonly Guid analystId = AnalystIds.AnalystIdSlot15;
		private readonly string analystName = "Plugins.Cameras.Analysts.AccessControlAnalystName";
		private readonly string analystDescription = String.Empty;

		public AccessControlAnalystInfo() { }

		public override Guid AnalystId()
		{
			return analystId;
		}

		public override string AnalystNameKey()
		{
			return analystName;
		}

		public override string Description()
		{
			return analystDescription;
		}
	}
}
