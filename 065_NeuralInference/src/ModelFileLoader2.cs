/*
 * Reads a weights file from a folder through one static ClassifierLoader backed by a
 * ModelDecryptor, so every call shares the same loader instance.
 */
using System.IO;

namespace NeuralInference
{
    /// <summary>
    /// Класс для считывания файла весов
    /// </summary>
    internal static class ModelFileLoader2
    {
        public static byte[] ReadModelBytes(string directory, string fileName)
        {
            var path = Path.Combine(directory, fileName);
            return loader.LoadClassifier(path);
        }
        private static readonly ModelDecryptor decryptor = new ModelDecryptor();
        private static readonly ClassifierLoader loader = new ClassifierLoader(decryptor, 3);
    }
}
