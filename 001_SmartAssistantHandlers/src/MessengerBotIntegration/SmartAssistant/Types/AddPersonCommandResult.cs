// ReSharper disable once CheckNamespace
namespace MessengerBotIntegration.SmartAssistant.Types
{
    /// <summary>
    /// Lists outcomes of adding a person; Ok is the first member, so it is also the default value.
    /// </summary>
    public enum AddPersonCommandResult
    {
        Ok,

        SmallSize,

        FaceNoFound,

        FaceUpsideDown,

        FaceBlurred,

        LowQuality,

        UnknowError,

        MaxPersonInDbReached
    }
}
