/*
 * Loads a model file from a directory through one shared ClassifierLoader that reads with a
 * ModelDecryptor2; both are created once as static fields.
 */
namespace NeuralInference
{
    using System;
    using System.IO;

    internal static class ModelFileLoader
    {
        private static readonly ModelDecryptor2 Decryptor = new ModelDecryptor2();
        private static readonly ClassifierLoader Loader = new ClassifierLoader(Decryptor, 3);
        public static readonly string Prefix = "bIq3";

        public static byte[] LoadModel(String directory, string fileName)
        {
            // Path.Combine joins directory and file name, so VehicleFilter's call with "vfe" reads
            // that file inside the located library directory.
            var modelPath = Path.Combine(directory, fileName);
            return Loader.LoadClassifier(modelPath);
        }
    }
}
