using System.Reflection;
using System.Runtime.CompilerServices;

// The version check (WebHandler.CheckVersionOnWebsite) compares the version's digits with the
// site's first 8 digits, so the version has 8 digits; the title shows its first three characters.
[assembly: AssemblyTitle("SysCompare")]
[assembly: AssemblyVersion("3.0.2009.12")]
[assembly: InternalsVisibleTo("SysCompare.Tests")]
