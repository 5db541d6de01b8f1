/*
 * Builds ClassifierParameters for native code. The model path is encoded as NUL-terminated UTF-8
 * in a pinned buffer whose address is placed in the struct. The pin lasts until Release is called.
 */
using System.Text;

namespace Analysis.Bricks.Interop
{
    #region DataBearingClasses

    /// <summary>
    /// Classifier options with the model path kept pinned for native code.
    /// </summary>
    public class ProcessorConfiguration
    {
        internal ClassifierParameters NativeParameters;

        private readonly PinnedBuffer _modelPath;

        public unsafe ProcessorConfiguration(ScoredValue score, float scaleFactor, float threshold, ClassificationPreset preset, string modelPath)
        {
            // The appended NUL gives native code a terminated string. An empty path becomes a
            // single zero byte.
            string text = modelPath + "\0";
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            _modelPath = new PinnedBuffer(bytes);
            ClassifierParameters parameters;
            parameters = default(ClassifierParameters);
            parameters.Score = score;
            parameters.ScaleFactor = scaleFactor;
            parameters.Threshold = threshold;
            parameters.Preset = (int)preset;
            // This address is valid only while the buffer stays pinned. Parameters obtained before
            // or after Release must not be used by native code once Release has run.
            parameters.ModelPath = (byte*)(void*)_modelPath.GetAddress();
            NativeParameters = parameters;
        }

        public void Release()
        {
            _modelPath.Dispose();
        }

        public ClassifierParameters GetParameters()
        {
            // Returns a copy of the struct, but the ModelPath pointer in it still points into the
            // shared pinned buffer.
            return NativeParameters;
        }
    }

    #endregion
}
