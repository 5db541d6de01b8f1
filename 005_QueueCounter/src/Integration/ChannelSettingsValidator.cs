/*
 * Checks channel settings received over REST and throws a RestParsingException at the first broken
 * rule. It tests the zone count first, then each zone's name and max count in list order.
 */
using System.Text.RegularExpressions;
using Gardalor.Rest.Exceptions;
using QueueCounter.Common;

namespace QueueCounter.Integration
{
    public class ChannelSettingsValidator
    {
        /// <summary>
        /// Names of 1 to 10 characters, each a Latin or Cyrillic letter, digit or whitespace; "Zone
        /// 1" passes, while "Zone_1" or an 11-character name fails.
        /// </summary>
        private readonly Regex _nameRegex = new Regex(@"^[A-Za-zА-Яа-я0-9\s]{1,10}$");

        public void Validate(ChannelSpecificSettings settings)
        {
            var count = settings.DetectionZones.Count;
            if (count < 1 || count > 6)
            {
                throw new RestParsingException(string.Format("Zone count must be from {0} to {1}", 1, 6));
            }

            foreach (var zone in settings.DetectionZones)
            {
                if (!_nameRegex.IsMatch(zone.Name))
                {
                    throw new RestParsingException(string.Format(
                        "Zone with Id = {0} has incorrect Name (zone name can contains from 1 to 10 characters, including letters (a-z), numbers (0-9) and whitespaces)",
                        zone.Id));
                }

                // Allowed range is 0 to 99 inclusive; 0 is what the default zone uses.
                if (zone.MaxAllowedCount < 0 || zone.MaxAllowedCount > 99)
                {
                    throw new RestParsingException(string.Format(
                        "Zone with Id = {0} has incorrect MaxAllowedCount (doesn't belong range from {1} to {2})",
                        zone.Id, 0, 99));
                }
            }
        }
    }
}
