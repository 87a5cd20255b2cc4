/*
 * Bundles what is needed to scan one computer: the target name, the alternate user name and
 * SecureString password, and the progress and status controls that report on that scan. Each
 * property is a plain get/set over its own field with no checks, so any of them may be null until
 * a caller assigns it, and the class neither creates nor disposes the controls or password it
 * holds.
 */
using System.Windows.Forms;
using System.Security;

namespace SysCompare
{
    /// <summary>
    /// Defines a computer to scan
    /// </summary>
    class ComputerToScan
    {
        string computerName;
        string username;
        SecureString password;
        ToolStripProgressBar progressBar;
        PictureBox pictureBox;
        ProgressBar detailedProgressBar;
        Label details;

        internal ProgressBar DetailedProgressBar
        {
            get { return detailedProgressBar; }
            set { detailedProgressBar = value; }
        }

        internal Label DetailLabel
        {
            get { return details; }
            set { details = value; }
        }

        internal ToolStripProgressBar ProgressBar
        {
            get { return progressBar; }
            set { progressBar = value; }
        }

        internal PictureBox PictureBox
        {
            get { return pictureBox; }
            set { pictureBox = value; }
        }

        internal string UserName
        {
            get { return username; }
            set { username = value; }
        }

        internal SecureString Password
        {
            get { return password; }
            set { password = value; }
        }

        internal string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }
    }
}
