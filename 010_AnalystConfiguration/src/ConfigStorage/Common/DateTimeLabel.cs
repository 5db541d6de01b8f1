/*
 * Serializable holder for one DateTime, set once in the constructor.
 */
using AccessRules;
using System;

namespace ConfigStorage.Common
{
	[Serializable]
	[ConfigStorageRequest]
	public class DateTimeLabel
	{
		public DateTimeLabel(DateTime dateTimeUtc)
		{
			this.DateTimeUtc = dateTimeUtc;
		}

		public readonly DateTime DateTimeUtc;
	}
}
