using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]

namespace Tests.SmartUI
{
  /// <summary>
  /// Runs WinForms code on one STA thread with a message loop, and gives it X input by xdotool.
  /// </summary>
  internal static class Ui
  {
    private static Control s_marshal;
    private static Form s_form;

    static Ui()
    {
      ManualResetEvent ready = new ManualResetEvent( false );
      Control marshal = null;
      Thread thread = new Thread( () =>
      {
        marshal = new Control();
        marshal.Handle.ToString();
        ready.Set();
        Application.Run();
      } );
      thread.SetApartmentState( ApartmentState.STA );
      thread.IsBackground = true;
      thread.Start();
      ready.WaitOne();
      s_marshal = marshal;
    }

    public static T Run<T>( Func<T> function )
    {
      return (T)s_marshal.Invoke( function );
    }

    public static void Run( Action action )
    {
      s_marshal.Invoke( action );
    }

    /// <summary>
    /// Shows a new form, made on the UI thread, in place of the last one.
    /// </summary>
    public static T Show<T>( Func<T> create ) where T : Form
    {
      return Run( () =>
      {
        if( s_form != null )
          s_form.Dispose();
        T form = create();
        form.StartPosition = FormStartPosition.Manual;
        form.Location = new Point( 20, 20 );
        form.Show();
        s_form = form;
        return form;
      } );
    }

    public static bool WaitFor( Func<bool> condition )
    {
      for( int i = 0; i < 50; i++ )
      {
        Thread.Sleep( 100 );
        if( Run( condition ) )
          return true;
      }
      return false;
    }

    public static void Xdotool( string arguments )
    {
      using( Process process = Process.Start( "xdotool", arguments ) )
        process.WaitForExit();
      Thread.Sleep( 200 );
    }

    /// <summary>
    /// Clicks a control at a client point.
    /// </summary>
    public static void Click( Control control, Point point )
    {
      Point screen = Run( () => control.PointToScreen( point ) );
      Xdotool( "mousemove --sync " + screen.X + " " + screen.Y + " click 1" );
    }
  }
}
