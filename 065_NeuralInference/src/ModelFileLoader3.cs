/*
 * Builds the full path of a model file from a directory and a file name, and loads it through a
 * single static ClassifierLoader built around a ModelDecryptor, shared by every caller.
 */
using System.IO;
using CommonTools;

namespace NeuralInference
{
	internal static class ModelFileLoader3
	{
		public static byte[] LoadModelBytes(string directory, string fileName)
		{
			string path = Path.Combine(directory, fileName);
			return classifierLoader.LoadClassifier(path);
		}

		private static readonly ModelDecryptor decryptor
			= new ModelDecryptor();

		private static readonly ClassifierLoader classifierLoader
			= new ClassifierLoader(decryptor, 3);
	}
}
