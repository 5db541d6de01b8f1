namespace Localization
{
	public static class ArchiveStrings
	{
		public static class ArchiveFilesStrings
		{
			public static string ArchiveChannelOtherType()
			{
				return LocalizationStore.GetInstance().GetString("Archive.ArchiveFilesRepository.ArchiveChannelOtherType");
			}
			public static string ArchiveChannelReservedType()
			{
				return LocalizationStore.GetInstance().GetString("Archive.ArchiveFilesRepository.ArchiveChannelReservedType");
			}
		}
	}
}
