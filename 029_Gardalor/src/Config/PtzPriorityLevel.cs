namespace ConfigStorage.Rest.Configure.Objects.DeviceManufacturers
{
    /// <summary>How strongly a user's PTZ commands hold a camera against other users'.</summary>
    public enum PtzPriorityLevel
    {
        Lowest = 0,
        Low = 1,
        Normal = 2,
        High = 3,
        Highest = 4
    }
}
