namespace Gardalor.Services
{
  public enum ScaleQuality
  {
    Low,
    Middle,
    High,
    // Further qualities the resizer callers ask for (neural-network inputs).
    Normal,
    Medium,
    Fast,
    Good,
    HighQuality,
    ModerateHigh,
    BILINEAR,
    DifferentProportions,
    Standard,
  }
}
