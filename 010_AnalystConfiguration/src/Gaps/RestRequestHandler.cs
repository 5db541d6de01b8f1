using System;
namespace AccessRules
{
    /// <summary>
    /// One REST route handler: builds the object that is written back as JSON.
    /// </summary>
    [Serializable]

    public abstract class RestRequestHandler
    {
        public abstract object GetResponse();
    }
}
