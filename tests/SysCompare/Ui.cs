using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SysCompare;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.SysCompare
{
	/// <summary>
	/// One STA thread with a message loop for every window of the tests. Actions run on it through
	/// Invoke; a modal window is answered from the test thread while its own loop runs.
	/// </summary>
	internal static class Ui
	{
		static Control host;

		static Control Host()
		{
			lock (typeof(Ui))
			{
				if (host == null)
				{
					ManualResetEvent ready = new ManualResetEvent(false);
					Thread t = new Thread(() =>
					{
						host = new Control();
						host.CreateControl();
						ready.Set();
						// Application.Exit ends a loop, so a new one starts for the next test.
						while (true)
							Application.Run();
					});
					t.SetApartmentState(ApartmentState.STA);
					t.IsBackground = true;
					t.Start();
					ready.WaitOne();
				}
				return host;
			}
		}

		internal static T Run<T>(Func<T> f)
		{
			return (T)Host().Invoke(f);
		}

		internal static void Run(Action a)
		{
			Host().Invoke(a);
		}

		/// <summary>
		/// Creates and shows the main window as Program does, with no scans, as in a new process.
		/// </summary>
		internal static MainForm Start()
		{
			MainForm.ArrayOfNodes.Clear();
			MainForm form = Run(() => new MainForm());
			Run(() => form.Show());
			Thread.Sleep(500);
			return form;
		}

		/// <summary>
		/// The full path of a file of the checkout (e.g. a stand-in's start script), found upwards
		/// from the test assembly.
		/// </summary>
		internal static string InCheckout(string file)
		{
			string root = Path.GetDirectoryName(typeof(Ui).Assembly.Location);
			while (!File.Exists(Path.Combine(root, file)))
				root = Path.GetDirectoryName(root);
			return Path.Combine(root, file);
		}

		/// <summary>
		/// A private field of an object.
		/// </summary>
		internal static T Get<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		/// <summary>
		/// Clicks with the X server's mouse at a point of a control, as a user does.
		/// </summary>
		internal static void Click(Control c, Point at)
		{
			Point p = Run(() => c.PointToScreen(at));
			Process.Start("xdotool", "mousemove " + p.X + " " + p.Y + " click 1").WaitForExit();
			Thread.Sleep(300);
		}

		internal static void Click(Control c)
		{
			Click(c, Run(() => new Point(c.Width / 2, c.Height / 2)));
		}

		/// <summary>
		/// Waits for the next visible window with this title and returns it.
		/// </summary>
		internal static Form WaitFor(string title)
		{
			for (int i = 0; i < 100; i++)
			{
				Form f = Run(() => Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.Text == title));
				if (f != null)
					return f;
				Thread.Sleep(100);
			}
			throw new TimeoutException(title);
		}

		/// <summary>
		/// Closes a modal window with a result.
		/// </summary>
		internal static void Answer(Form f, DialogResult result)
		{
			Run(() => f.DialogResult = result);
			Thread.Sleep(200);
		}

		/// <summary>
		/// Closes every window the test left open.
		/// </summary>
		internal static void CloseAll()
		{
			Run(() =>
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
					f.Dispose();
			});
		}
	}
}
