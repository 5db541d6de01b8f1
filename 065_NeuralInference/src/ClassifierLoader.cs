using System;
using System.IO;
using System.Linq;
using AnalyseTools.Exceptions;

namespace NeuralInference
{
    /// <summary>
    /// Performs classifiers loading functions from different types of storages.
    /// </summary>
    internal sealed class ClassifierLoader
    {
        /// <param name="storageTool">Tool used for getting neural network data.</param>
        /// <param name="splitCount">
        /// Split count for neural network data. If classifier was created by splitting it then this
        /// parameter value should be set to the split count.
        /// </param>
        public ClassifierLoader(IStreamByteReader storageTool, int splitCount = 3)
        {
            _storageTool = storageTool;
            _splitCount = splitCount;
        }

        /// <summary>
        /// Loads classifier from directory with classifier files.
        /// </summary>
        public byte[] LoadClassifier(string path)
        {
            // A null path gives an empty buffer instead of an error.
            if (path == null) return new byte[0];

            try
            {
                // Keeps only first parts: the character before ".enc" must be '0', e.g.
                // "model0.enc". Each first part is read together with its siblings.
                var bufferList = Directory.GetFiles(path, EncryptedFilePattern)
                    .Where(file => file[file.Length - EncryptedFilePattern.Length] == '0')
                    .Select(ReadSplitClassifier)
                    .ToList();

                if (bufferList.Count <= 0)
                    throw new FileNotFoundException(
                        $"MaskDetection: Not a single classifier found at path {path}.");

                // Single throws when more than one classifier is found, and the catch below wraps
                // that too.
                return bufferList.Single();
            }
            catch (Exception e)
            {
                throw new NeuralNetworkReadException("Error while loading classifier", e);
            }
        }

        private byte[] ReadSplitClassifier(string firstPartPath)
        {
            var fileInfo = new FileInfo(firstPartPath);

            var result = new MemoryStream();
            // Swaps the '0' suffix for each part index: "model0.enc" opens "model0.enc",
            // "model1.enc", "model2.enc" when the split count is 3. A missing part throws on open.
            for (var part = 0; part < _splitCount; part++)
                using (var stream = new FileStream(
                    $"{fileInfo.FullName.Substring(0, fileInfo.FullName.Length - fileInfo.Extension.Length - 1)}{part}{fileInfo.Extension}",
                    FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        var bytes = _storageTool.ReadBytes(stream);
                        result.Write(bytes, 0, bytes.Length);
                    }
                    catch (Exception e)
                    {
                        throw new NeuralNetworkReadException("Failed to read neural network", e);
                    }
                }

            return result.ToArray();
        }

        private const string EncryptedFilePattern = "*.enc";

        private readonly IStreamByteReader _storageTool;
        private readonly int _splitCount;
    }
}
