/*
 * Serializable command that carries one car record to update; the record is stored exactly as
 * passed.
 */
using System;
using PlateRecognition.Common;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class UpdateRecordCommand : CarCommand
    {
        public readonly CarRecord CarRecord;

        public UpdateRecordCommand(CarRecord carRecord)
        {
            CarRecord = carRecord;
        }
    }
}
