/*
 * Module states in declaration order, numbered 0 to 3, with NotFound as the default value.
 */
namespace PlateRecognition.Common.Settings.AutoMarshal
{
    public enum ModuleState
    {
        NotFound,
        LicenseFileOrUsbKeyNotFound,
        Error,
        Ready,
    }
}
