/*
 * Serializable request carrying general settings for a remote database connection check. Unlike
 * the car commands, it does not derive from CarCommand.
 */
using System;
using PlateRecognition.Settings;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class CheckRemoteDbConnCommand
    {
        public readonly AutoVPRSPlugin.GeneralSettings GeneralSettings;

        public CheckRemoteDbConnCommand(AutoVPRSPlugin.GeneralSettings generalSettings)
        {
            GeneralSettings = generalSettings;
        }
    }
}
