/*
 * Index version codes; Before33 is 0 and Since34 implicitly 1.
 */
namespace FaceRecognition.Common
{
    public enum IndexVersion
    {
        Before33 = 0,
        Since34
    }
}
