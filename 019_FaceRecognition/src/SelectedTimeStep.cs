/*
 * Time step sizes from Hour, which is 0 and the default, up to Month, which is 3.
 */
namespace FaceRecognition
{
    public enum SelectedTimeStep
    {
        Hour = 0,
        Day,
        Week,
        Month
    }
}
