namespace App.Archiving
{
    /// <summary>The service registration in the form the client's modules call it (029's module registry binds it).</summary>
    public static class ServiceRegistration
    {
        /// <summary>Binds TService to TImplementation, created on first resolve.</summary>
        public static void Register<TService, TImplementation>(this AppServices.ModuleServiceRegistry registry) where TImplementation : TService
        {
            registry.AddSingleton<TService, TImplementation>();
        }
    }
}
