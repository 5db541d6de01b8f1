using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.Config;
using AppEnvironment;

namespace  AnalystConfiguration
{
    public abstract class ConfigCommandProcessorBase : CommandProcessorBase
    {
        private readonly ICommonConfigReader configReader;

        protected ConfigCommandProcessorBase(ICommonConfigReader configReader)
        {
            this.configReader = configReader;
        }

        public override bool ExecuteOnTargetServer
        {
            get { return true; }
        }

        protected ICommonConfigReader GetConfigReader()
        {
            return configReader;
        }

        public override bool ValidateArguments()
        {
            return true;
        }

        protected abstract object ExecuteInternal(ExecutionContext context);

        public sealed override object Execute(ICommand ctx)
        {
            var executionContext = ctx as ExecutionContext;
            if (executionContext == null)
                throw new GardalorException("Invalid format of the context of the execution of the client command.");
            return ExecuteInternal(executionContext);
        }
    }
}
