/// <summary>
/// Constants naming the assembly's version, its full strong-name identity, the matching design
/// assembly, and a resource file revision number.
/// </summary>
internal class _XceedVersionInfo
{
  public const string BaseVersion = "3.6";
  public const string Version = "3.6.11215.09100";
  public const string FullVersion = "3.6.11215.09100, Culture=neutral, PublicKeyToken=ba83ff368b7563c6";
  public const string DesignFullName = "Xceed.SmartUI.v3.6.Design, Version=3.6.11215.09100, Culture=neutral, PublicKeyToken=ba83ff368b7563c6";
  public const int ResourceFileRevisionNumber = 0;
}
