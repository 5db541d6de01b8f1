/*
 * Serializable command that carries one car record to remove; the record is stored exactly as
 * passed.
 */
using System;
using PlateRecognition.Common;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class RemoveRecordCommand : CarCommand
    {
        public readonly CarRecord CarRecord;

        public RemoveRecordCommand(CarRecord carRecord)
        {
            CarRecord = carRecord;
        }
    }
}
