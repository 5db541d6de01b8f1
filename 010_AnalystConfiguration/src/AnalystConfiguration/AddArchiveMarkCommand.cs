/*
 * Validates and publishes a user-created archive mark on a channel. ValidateArguments must pass
 * first. It needs a channel ID, a name, a priority equal to one of the ArchiveMarkPriority values,
 * and a category name found in the common config. Execute then resolves the category ID and builds
 * an ArchiveMarkEvent stamped with the current UTC time, a fresh ID and the user's name. It
 * publishes that event as a channel event with an external initiator and returns no result.
 */
using System;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Serialization;
using Gardalor.Archiving;
using AppEnvironment;


namespace AnalystConfiguration
{
	public class AddArchiveMarkCommand : UserCommandProcessorBase
	{
		public Guid ChannelId = Guid.Empty;
		public int Priority;
		public string Name = string.Empty;
		public string Info = string.Empty;
		public string CategoryName = string.Empty;
		private readonly Gardalor.Config.ICommonConfigReader configReader;


		public AddArchiveMarkCommand(ChannelFactory channelFactory, Gardalor.Config.ICommonConfigReader configReader)
			:
			base(configReader, channelFactory)
		{
			this.configReader = configReader;
		}


		public override bool ValidateArguments()
		{
			if (ChannelId == Guid.Empty)
				return false;

			if (Name == string.Empty)
				return false;

			// Priority is a plain int, so it is accepted only if it equals the integer value of
			// one of the enum's members.
			if (!Enum.GetValues(typeof(ArchiveMarkPriority)).Cast<int>().Contains(Priority))
				return false;

			if (CategoryName == string.Empty)
				return false;
			// Category names are compared case-insensitively with the invariant culture, so a name
			// that differs only in letter case still passes.
			if (!configReader.GetCommonConfig().ArchiveMarkCategories.Any(a => string.Equals(a.Name, CategoryName, StringComparison.InvariantCultureIgnoreCase)))
				return false;
			return true;
		}


		protected override object Execute(ExecutionContext context)
		{
			var messageTimeStamp = DateTime.UtcNow;
			
			//Если категория с таким именем существует, то используем её ID, иначе - категорию по умолчанию.
			var categories = configReader.GetCommonConfig().ArchiveMarkCategories;
			// Validation has already required a match, so the default category is taken only if
			// the config read here no longer holds that name.
			var categoryId = categories.Any(a => string.Equals(a.Name, CategoryName, StringComparison.InvariantCultureIgnoreCase)) 
				? categories.First(a => string.Equals(a.Name, CategoryName, StringComparison.InvariantCultureIgnoreCase)).Id
				: ArchiveMarkCategoryDefaults.DefaultCategory().Id;
			
			var @event = new ArchiveMarkEvent(messageTimeStamp, Guid.NewGuid(), Name, Info, user.Name, categoryId, Priority);

			ChannelEventPublisher.Publish(CoreEvent.CreateChannelEvent(ChannelId, @event, InitiatorProvider.CreateExternalInitiator(), EventCategories.Any));
			
			return null;
		}
	}
}
