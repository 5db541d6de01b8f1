/*
 * Keeps a process-wide map from model IDs to model names, guarded by one lock. Registration keeps
 * the first name given for an ID and ignores later ones. Lookups of unknown IDs, or lookups made
 * before anything is registered, return an empty string. Errors are logged rather than thrown.
 */
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    public static class ModelNameRegistry
    {
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Created lazily by the first RegisterModelName call.
        /// </summary>
        private static Dictionary<Guid, string> modelNames;

        public static string GetModelName(Guid modelId)
        {
            try
            {
                lock (syncRoot)
                {
                    // A null name registered for an ID comes back as null, not as an empty string.
                    if (modelNames == null || !modelNames.TryGetValue(modelId, out var value))
                    {
                        value = string.Empty;
                    }

                    return value;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex, "Error receiving the name of the model by ID");
                return string.Empty;
            }
        }

        public static void RegisterModelName(Guid modelId, string modelName)
        {
            try
            {
                lock (syncRoot)
                {
                    if (modelNames == null)
                    {
                        modelNames = new Dictionary<Guid, string>();
                    }
                    if (!modelNames.ContainsKey(modelId))
                    {
                        modelNames.Add(modelId, modelName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "Error adding guid and model name");
            }
        }
    }
}
