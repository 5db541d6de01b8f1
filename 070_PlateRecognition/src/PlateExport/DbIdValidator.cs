/*
 * Checks a channel's DbId against a rule on length and characters, and turns a failure into a
 * RestParsingException.
 */
using System.Text.RegularExpressions;
using Gardalor.Rest.Exceptions;
using AutoVPRSPlugin;

namespace PlateExport
{
    public class DbIdValidator
    {
        public void ValidateDbId(ChannelSettings channelSettings)
        {
            if (!IsValidDbId(channelSettings.DbId))
            {
                throw new RestParsingException("DbId must be from 0 to 32 symbols and contains only [A-Za-z0-9_]");
            }
        }

        public bool IsValidDbId(string dbId)
        {
            // The pattern is anchored. An empty string passes, while 33 characters or a hyphen
            // fail; a null id makes IsMatch throw ArgumentNullException.
            var regex = new Regex("^[A-Za-z0-9_]{0,32}$");
            return regex.IsMatch(dbId);
        }
    }
}
