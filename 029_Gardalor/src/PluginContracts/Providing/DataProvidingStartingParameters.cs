namespace MelteRo.Providing
{
    public class DataProvidingStartingParameters
    {
        public DataProvidingStartingParameters(DataObtainingParameters parameters)
        {
            Parameters = parameters;
        }

        public DataObtainingParameters Parameters { get; }
    }
}
