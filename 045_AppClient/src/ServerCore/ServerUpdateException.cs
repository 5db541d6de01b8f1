using System;

namespace Gardalor.ServerUpdate.Exceptions
{
  [Serializable]
  public class ServerUpdateException : GardalorException
  {
    public ServerUpdateException(string message)
      : base(message)
    {
    }

    public ServerUpdateException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
