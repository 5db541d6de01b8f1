namespace MacroscopSdk
{
    /// <summary>
    /// A function's settings for one object; Task holds the plug-in's own settings object.
    /// </summary>
    public class ObjectSettings
    {
        public ObjectSettings(object task)
        {
            Task = task;
        }

        public object Task { get; }
    }
}
