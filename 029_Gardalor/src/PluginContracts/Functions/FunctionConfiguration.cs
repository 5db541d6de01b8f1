using System;

namespace MacroscopSdk
{
    public class FunctionConfiguration
    {
        public FunctionConfiguration(Guid functionId)
        {
            FunctionId = functionId;
        }

        public Guid FunctionId { get; }
    }
}
