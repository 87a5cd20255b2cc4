/*
 * Shows a message box, right-aligned with right-to-left reading when the current UI culture is
 * right-to-left.
 */
using System.Windows.Forms;
using System.Globalization;

namespace SysCompare
{
    static class RightAwareMessageBox
    {
        private static MessageBoxOptions options;  

        internal static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, string helpKeyword)
        {
            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                // The flags are OR-ed into the static field, so once set they stay on for every
                // later call.
                options = options | (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
            }

            return MessageBox.Show(text, caption, buttons, icon, defaultButton, options);
        }
    }
}
