
/*
 * Produces decrypted person-model bytes from a path, using a ClassifierLoader built over
 * SecondaryModelReader with the argument 3.
 */
namespace NeuralInference
{
    internal sealed class PersonModelLoader
    {
        private readonly ClassifierLoader loader;

        public PersonModelLoader()
        {
            var reader = new SecondaryModelReader();
            loader = new ClassifierLoader(reader, 3);
        }

        public byte[] LoadModelBytes(string path)
        {
            return loader.LoadClassifier(path);
        }
    }
}
