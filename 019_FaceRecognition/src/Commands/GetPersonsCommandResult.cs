/*
 * Returns a dictionary of FaceRecord values keyed by Guid, held by reference; the failure flags
 * and the message, which defaults to an empty string, go to the base result.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class GetPersonsCommandResult : FaceCommandResult
    {
        public readonly Dictionary<Guid, FaceRecord> Persons;

        public GetPersonsCommandResult(Dictionary<Guid, FaceRecord> persons, bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = "")
            : base(isCommandFail, isModuleLoadingFail, errorMessage)
        {
            Persons = persons;
        }
    }
}
