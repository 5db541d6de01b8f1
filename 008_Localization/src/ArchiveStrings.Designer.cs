namespace Localization
{
	public static class ArchiveStrings
	{
		public static class ArchiveFilesStrings
		{
			public static string ArchiveChannelOtherType()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("Archive.ArchiveFilesRepository.ArchiveChannelOtherType");
			}
			public static string ArchiveChannelReservedType()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("Archive.ArchiveFilesRepository.ArchiveChannelReservedType");
			}
		}
	}
}
