using ActiveDirectoryAuth;

namespace App.Client
{
  /// <summary>Reads the S.M.A.R.T. data of a disk through the platform layer's disk inventory (022).</summary>
  internal class SmartReader
  {
    public static readonly SmartReader Instance = new SmartReader();

    public DriveHardwareSmartInfo ReadSmartInfo(string driveName)
    {
      var inventory = AppServices.ServiceHostFactory.GetInstance()?.GetServiceProvider().GetService<m7PtxAxH3O98Jrwsbct.IDiskInventory>();
      return inventory?.GetSmartInfo(driveName);
    }
  }

  internal static class SmartReaderExtensions
  {
    public static SmartReader GetSmartReader(this AppServices.UpdateConfig updateConfig) => SmartReader.Instance;
  }
}
