using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xceed.SmartUI.Controls.StatusBar;
using Xunit;
using Panel = Xceed.SmartUI.Controls.StatusBar.Panel;

namespace Tests.SmartUI
{
  public class StatusBarTest
  {
    // The colors the bar shows in a panel.
    private static List<int> Pixels( SmartStatusBar bar, Panel panel )
    {
      return Ui.Run( () =>
      {
        List<int> pixels = new List<int>();
        using( Bitmap bitmap = new Bitmap( bar.Width, bar.Height ) )
        {
          bar.DrawToBitmap( bitmap, new Rectangle( Point.Empty, bar.Size ) );
          for( int x = panel.Bounds.Left; x < panel.Bounds.Right; x++ )
            for( int y = panel.Bounds.Top; y < panel.Bounds.Bottom; y++ )
              pixels.Add( bitmap.GetPixel( x, y ).ToArgb() );
        }
        return pixels;
      } );
    }

    // The brightness of the darkest pixel in a panel, its text or frame.
    private static float Darkest( SmartStatusBar bar, Panel panel )
    {
      return Pixels( bar, panel ).Min( argb => Color.FromArgb( argb ).GetBrightness() );
    }

    [Fact]
    public void PanelsShowColorsKeyStatesTimeAndGrip()
    {
      SmartStatusBar bar = null;
      Panel text = null;
      KeyStatePanel caps = null, num = null, ins = null;
      DateTimePanel time = null;
      Form form = Ui.Show( () =>
      {
        // The panels' timers tick on the thread that makes them.
        Form window = new Form();
        bar = new SmartStatusBar();
        text = new Panel( "Ready" );
        caps = new CapsStatePanel();
        num = new NumStatePanel();
        ins = new InsStatePanel();
        time = new DateTimePanel();
        text.BackColor = Color.Yellow;
        text.BorderColor = Color.Blue;
        time.Format = "HH:mm:ss";
        bar.Items.AddRange( new object[] { text, caps, num, ins, time } );
        window.Controls.Add( bar );
        return window;
      } );
      Assert.Contains( Color.Yellow.ToArgb(), Pixels( bar, text ) );
      Assert.Contains( Color.Blue.ToArgb(), Pixels( bar, text ) );

      string shown = Ui.Run( () => time.Text );
      Assert.True( ( DateTime.Now - DateTime.ParseExact( shown, "HH:mm:ss", null ) ).Duration() < TimeSpan.FromSeconds( 2 ) );
      Assert.True( Ui.WaitFor( () => time.Text != shown ) );

      // Insert presses count from the panels' first tick on, which the time's change follows.
      float grey = Darkest( bar, caps );
      Ui.Xdotool( "key Caps_Lock Num_Lock Insert" );
      Assert.True( Ui.WaitFor( () => caps.Activated && num.Activated && ins.Activated ) );
      Assert.True( Darkest( bar, caps ) < grey - 0.3 );
      Ui.Xdotool( "key Caps_Lock Num_Lock Insert" );
      Assert.True( Ui.WaitFor( () => !caps.Activated && !num.Activated && !ins.Activated ) );

      // The last panel reaches the corner and keeps room for the grip while the form is sizable.
      Assert.True( Ui.Run( () => time.Bounds.Right == bar.Width ) );
      int withGrip = Ui.Run( () => time.IdealSize.Width );
      Ui.Run( () => form.FormBorderStyle = FormBorderStyle.FixedSingle );
      Assert.Equal( SystemInformation.VerticalScrollBarWidth, withGrip - Ui.Run( () => time.IdealSize.Width ) );

      // A format that dates refuse is not taken.
      Assert.IsType<FormatException>( Record.Exception( () => Ui.Run( () => time.Format = "%" ) ).GetBaseException() );
      Assert.Equal( "HH:mm:ss", Ui.Run( () => time.Format ) );
    }
  }
}
