/*
 * Gender filter where Both is 0, so the default value selects Both.
 */
namespace FaceRecognition
{
    public enum SelectedGender
    {
        Both = 0,
        Female,
        Male,
    }
}
