// The module base and registrars of the host framework (029 AppServices) under the names 055's modules use.
global using ServerModuleBase = AppServices.L4nNO4Boe8MBstod2C5;
global using ModuleRegistrar = AppServices.w2ZBIiBYEDikaJUGLvQ;
global using ServiceRegistrar = AppServices.cOnbdTBlwhmpOD3QC0k;
global using ServiceContext = AppServices.hmxTE7Vzd6mMBPOFLPd;
global using ClientProcRegistrar = AppServices.ClientProcRegistrar;
global using DbClientProductRegistrar = AppServices.DbClientProductRegistrar;
