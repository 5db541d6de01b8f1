/*
 * Base attributes, allowed once per class, whose Deserialize methods turn bytes into an object.
 * Both base versions return null, so a result comes only from a subclass override; the second
 * attribute also accepts an optional SerializationBinder, which defaults to null.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Gardalor.Common
{
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
	public class DeserializerAttribute : Attribute
	{
		public virtual object Deserialize(byte[] data)
		{
			return null;
		}

		public DeserializerAttribute()
		{
		}
	}

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
    public class BinderDeserializerAttribute : Attribute
    {
        public virtual object Deserialize(byte[] data, SerializationBinder binder = null)
        {
            return null;
        }

        public BinderDeserializerAttribute()
        {
        }
    }

}
