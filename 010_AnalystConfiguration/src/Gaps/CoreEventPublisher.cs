using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CoreEventPublisher
    {
        // <gen>
        public void Publish(object @event) { throw new NotImplementedException(); }
        // </gen>
    }
}
