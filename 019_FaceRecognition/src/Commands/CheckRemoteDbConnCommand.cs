/*
 * Request holding general settings for a remote database connection check; unlike the other
 * requests it does not derive from FaceCommand.
 */
using System;
using FaceRecognition.Settings;

namespace FaceRecognition.Commands
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class CheckRemoteDbConnCommand
    {
        public readonly GeneralSettings GeneralSettings;

        public CheckRemoteDbConnCommand(GeneralSettings generalSettings)
        {
            GeneralSettings = generalSettings;
        }
    }
}
