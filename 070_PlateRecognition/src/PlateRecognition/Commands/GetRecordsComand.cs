/*
 * Serializable command with no parameters that asks for car records.
 */
using System;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class GetRecordsComand : CarCommand
    {
        public GetRecordsComand()
        {
        }
    }
}
