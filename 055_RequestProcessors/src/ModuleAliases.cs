// The module base and registrars of the host framework (029 AppServices) under the names 055's modules use.
global using ServerModuleBase = AppServices.HostModule;
global using ModuleRegistrar = AppServices.SubModuleRegistry;
global using ServiceRegistrar = AppServices.ModuleServiceRegistry;
global using ServiceContext = AppServices.ModuleRegistrationContext;
global using ClientProcRegistrar = AppServices.ClientProcRegistrar;
global using DbClientProductRegistrar = AppServices.DbClientProductRegistrar;
