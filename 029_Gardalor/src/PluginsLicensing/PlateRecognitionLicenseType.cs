namespace Gardalor.PluginsLicensing
{
  [System.Serializable]
  public enum PlateRecognitionLicenseType
  {
    None = 0,
    Parking = 1,
    Road = 2
  }
}
