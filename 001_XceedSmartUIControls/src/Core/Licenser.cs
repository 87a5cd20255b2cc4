namespace Xceed.SmartUI
{
  /// <summary>
  /// Keeps the licence key that a program sets; nothing checks it.
  /// </summary>
  public static class Licenser
  {
    private static string s_licenseKey;

    public static string LicenseKey
    {
      set { s_licenseKey = value; }
    }
  }
}
