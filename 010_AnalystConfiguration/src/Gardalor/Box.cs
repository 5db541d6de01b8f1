using System;
using System.Collections.Generic;

namespace Gardalor
{
    /// <summary>One value sent as an object (a streamed or proxied answer of a single value).</summary>
    [Serializable]

    public class Box<T>
    {
        public Box()
        {
        }

        public Box(T value)
        {
            Value = value;
        }

        public T Value { get; set; }
    }
}
