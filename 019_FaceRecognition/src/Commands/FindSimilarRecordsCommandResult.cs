/*
 * Returns record ids in a HashSet, so each id appears at most once; the set is stored and exposed
 * by reference, so holders of it can still add or remove ids.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public sealed class FindSimilarRecordsCommandResult : FaceCommandResult
    {
        readonly HashSet<Guid> _similarRecordsIds;

        public FindSimilarRecordsCommandResult(HashSet<Guid> similarRecordsIds, bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = null)
            : base(isCommandFail, isModuleLoadingFail, errorMessage)
        {
            _similarRecordsIds = similarRecordsIds;
        }

        public HashSet<Guid> SimilarRecordsIds => _similarRecordsIds;
    }
}
