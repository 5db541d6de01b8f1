/*
 * Wraps the lines of a settings file in a serializable object, keeping the passed array itself.
 */
using System;
using Markers;

namespace PlateRecognition.Common
{
    [Serializable]
    [EventMarker]
	public class SettingsFileContent
    {
	    public string[] FileLines { get; }

	    public SettingsFileContent(string[] fileLines)
	    {
		    FileLines = fileLines;
	    }
    }
}
