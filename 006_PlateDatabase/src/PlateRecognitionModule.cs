/*
 * Carries one recognition module's id, name, whether a camera links it, and the record store
 * reached through it.
 */
namespace PlateDatabase
{
    internal class PlateRecognitionModule
    {
        public System.Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsLinked { get; set; }
        public ICarDatabase RecordStore { get; set; }
    }
}
