using System.Runtime.InteropServices;

namespace SysCompare
{
    partial class DirectoryObjectPicker
    {
        /// <summary>
        /// The Windows object picker COM class (CLSID_DsObjectPicker, objsel.h).
        /// </summary>
        [ComImport, Guid("17D6CCD8-3B7B-11D2-B9E0-00C04FD8DBF7")]
        internal class DSObjectPicker
        {
        }
    }
}
