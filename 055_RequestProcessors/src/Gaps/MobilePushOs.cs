namespace ServerCore
{
    /// <summary>Platform of a mobile device registered for push messages.</summary>
    public enum MobilePushOs
    {
        Android,
        iOS,
        IOSDebug
    }
}
