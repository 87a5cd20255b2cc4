using System;
using System.Windows.Forms;

namespace SysCompare
{
	static class Program
	{
		/// <summary>
		/// Starts SysCompare; the optional first argument is a scan file to open.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length > 0)
				MainForm.StartupFileNameArg = args[0];
			Application.Run(new MainForm());
		}
	}
}
