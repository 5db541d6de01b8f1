/*
 * Serializable command carrying settings file content to import; the property is set once in the
 * constructor and cannot be reassigned.
 */
using System;
using PlateRecognition.Common;

namespace PlateRecognition.Commands
{
	[Serializable]
    public class ImportSettingsCommand
    {
        public SettingsFileContent FileContent { get; }

        public ImportSettingsCommand(SettingsFileContent fileContent)
		{
            FileContent = fileContent;
		}
	}
}
