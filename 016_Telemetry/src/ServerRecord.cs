/*
 * Plain data record of eight string properties, each a direct get and set over its own backing
 * field, with no validation or change notification.
 */
namespace Telemetry
{
	public class ServerRecord
	{
		/// <summary>
		/// No field is initialized, so every property returns null until assigned.
		/// </summary>
		private string _id;
		private string _title;
		private string _category;
		private string _region;
		private string _owner;
		private string _locale;
		private string _summary;
		private string _tag;

		public string Id
		{
			get => _id;
			set => _id = value;
		}

		public string Title
		{
			get => _title;
			set => _title = value;
		}

		public string Category
		{
			get => _category;
			set => _category = value;
		}

		public string Region
		{
			get => _region;
			set => _region = value;
		}

		public string Owner
		{
			get => _owner;
			set => _owner = value;
		}

		public string Locale
		{
			get => _locale;
			set => _locale = value;
		}

		public string Summary
		{
			get => _summary;
			set => _summary = value;
		}

		public string Tag
		{
			get => _tag;
			set => _tag = value;
		}
	}
}
