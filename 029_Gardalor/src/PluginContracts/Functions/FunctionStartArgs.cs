using System;

namespace MacroscopSdk
{
    public class FunctionStartArgs
    {
        public FunctionStartArgs(Guid objectId)
        {
            ObjectId = objectId;
        }

        public Guid ObjectId { get; }
    }
}
