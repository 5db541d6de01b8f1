/*
 * Reports a flag about whether indices need updating, together with counts of valid and invalid
 * indices; all three values are fixed at construction and stored only, not derived from each
 * other.
 */
using System;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class NeedUpdateIndicesCommandResult : FaceCommandResult
    {
        readonly bool _needUpdateIndices;
        readonly int _validIndicesCount;
        readonly int _invalidIndicesCound;

        /// <summary>
        /// Nothing ties the flag to the counts: a caller may pass false with a nonzero invalid
        /// count, and neither count is checked for negative values.
        /// </summary>
        public NeedUpdateIndicesCommandResult(bool needUpdateIndices, int validIndicesCount, int invalidIndicesCound, bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = null)
            : base(isCommandFail, isModuleLoadingFail, errorMessage)
        {
            _needUpdateIndices = needUpdateIndices;
            _validIndicesCount = validIndicesCount;
            _invalidIndicesCound = invalidIndicesCound;
        }

        public bool NeedUpdateIndices => _needUpdateIndices;

        public int ValidIndicesCount => _validIndicesCount;

        /// <summary>
        /// Отличие между версиями индексов
        /// </summary>
        public int InvalidIndicesCount => _invalidIndicesCound;
    }
}
