namespace Gardalor.Services
{
  public enum ScaleQuality
  {
    Low,
    Middle,
    High,
  }
}
