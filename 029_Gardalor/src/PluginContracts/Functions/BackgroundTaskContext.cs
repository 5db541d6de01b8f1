namespace MacroscopSdk
{
    public partial class BackgroundTaskContext
    {
        public BackgroundTaskContext(ObjectSettings objectSettings)
        {
            ObjectSettings = objectSettings;
        }

        public ObjectSettings ObjectSettings { get; }
    }
}
