namespace Gardalor.PluginsLicensing
{
  [System.Serializable]
  public enum PlateRecognitionLicenseType
  {
    None = 0,
    Parking = 1,
    Road = 2,
    // The plate module's key types (068): full and lite keys, and the two 60-day trials it installs.
    Standard = 3,
    Lite = 4,
    FourTrial = 5,
    FourLowTrial = 6,
    // What the server's licence info (055 PlateRecognitionLicenseInfoProcessor) reports while no key is installed.
    TrialNoHardware = 7
  }
}
