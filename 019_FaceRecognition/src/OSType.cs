/*
 * Operating system choice; Windows is 0, the default value, and Linux is 1.
 */
namespace FaceRecognition
{
    public enum OSType
    {
        Windows = 0,
        Linux
    }
}
