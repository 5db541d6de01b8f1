
/*
 * Produces decrypted model bytes from a path, using a ClassifierLoader built over
 * EncryptedModelReader with the argument 3.
 */
namespace NeuralInference
{
    internal sealed class EncryptedModelLoader
    {
        private readonly ClassifierLoader loader;

        public EncryptedModelLoader()
        {
            var reader = new EncryptedModelReader();
            loader = new ClassifierLoader(reader, 3);
        }

        public byte[] LoadModelBytes(string path)
        {
            return loader.LoadClassifier(path);
        }
    }
}
