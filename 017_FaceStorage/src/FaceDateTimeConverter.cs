/*
 * Formats JSON date values to the millisecond, followed by a literal Z character.
 */
namespace FaceStorage
{
    using Newtonsoft.Json.Converters;

    internal class FaceDateTimeConverter : IsoDateTimeConverter
    {
        public FaceDateTimeConverter()
        {
            base.DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";
        }
    }
}
