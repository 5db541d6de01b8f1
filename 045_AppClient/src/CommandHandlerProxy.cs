/*
 * Forwards CommandHandler calls to a handler that Handle resolves from the service provider as
 * WrappedCommandHandler and casts to CommandHandler.
 */
using AppServices;

namespace App.Client
{
  class CommandHandlerProxy: AppServices.CommandHandler
  {
    AppServices.CommandHandler innerHandler;
    public void Handle(AppServices.ServiceProvider serviceProvider) {
      // Handle must run before Dispatch or Release, which use innerHandler and find it unset until
      // then.
      innerHandler = (AppServices.CommandHandler)serviceProvider.GetService<AppServices.WrappedCommandHandler>();
      innerHandler.Handle(serviceProvider);
    }

    public void Dispatch(AppServices.CommandRequest request) {
      innerHandler.Dispatch(request);
    }

    public void Release() {
      innerHandler.Release();
    }
  }   
}
