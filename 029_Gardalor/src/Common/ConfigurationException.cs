 /*
  * Exception subclass that adds no members; its constructors only pass an optional message and
  * inner exception on to Exception.
  */
 using System;
namespace Gardalor.Common
{
  public class ConfigurationException : Exception
  {
	public ConfigurationException()
	{
	}

	public ConfigurationException(string message) : base(message)
	{
	}

	public ConfigurationException(string message, Exception innerException) : base(message, innerException)
	{
	}
  }
}
