/*
 * Serializable command that carries one car record to add; the record is stored exactly as passed.
 */
using System;
using PlateRecognition.Common;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class AddRecordCommand : CarCommand
    {
        public readonly CarRecord CarRecord;

        public AddRecordCommand(CarRecord carRecord)
        {
            CarRecord = carRecord;
        }
    }
}
