namespace MelteRo.Providing
{
    /// <summary>
    /// What a channel passes on to its outputs after the analysts.
    /// </summary>
    public class OutputData
    {
        public OutputData(object data)
        {
            Data = data;
        }

        public object Data { get; }
    }
}
