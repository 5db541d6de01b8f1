/*
 * Reads the bytes of a stream into one array.
 */
namespace NeuralInference {
    internal interface IStreamByteReader {
        byte[] ReadBytes(System.IO.Stream stream);
    }
}
