/*
 * Base for status-bar panels that track a toggle key. Each panel owns a 300 ms Windows Forms
 * timer. On every tick it reads the toggle bit of the key named by the subclass's VirtualKey. When
 * that differs from the cached Activated flag, the panel flips the flag, repaints and raises
 * ActivatedChanged. Painting greys the foreground while the key is off, and the accessible object
 * reports Checked while it is on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.StatusBar
{
  [Description( "Represents a SmartItem designed to be used as a panel that displays the state of the various keys for the SmartStatusBar SmartControl." )]
  public abstract class KeyStatePanel : Panel
  {
    private Timer m_timer;
    /// <summary>
    /// Starts false, so a key that is already toggled on is picked up by the first tick, about 300
    /// ms after creation.
    /// </summary>
    private bool m_activated;

    protected KeyStatePanel()
    {
      this.Initialize();
    }

    protected KeyStatePanel( string text )
      : base( text )
    {
      this.Initialize();
    }

    protected KeyStatePanel( int imageIndex )
      : base( imageIndex )
    {
      this.Initialize();
    }

    protected KeyStatePanel( string text, int imageIndex )
      : base( text, imageIndex )
    {
      this.Initialize();
    }


    protected override void Dispose( bool disposing )
    {
      if( disposing && ( m_timer != null ) )
      {
        m_timer.Dispose();
        m_timer = null;
      }

      base.Dispose( disposing );
    }


    [Category( "Property Changed" )]
    [Description( "Raised when the value of the Activated property is changed." )]
    public event EventHandler ActivatedChanged;

    [Browsable( false )]
    public bool Activated
    {
      get
      {
        return m_activated;
      }
    }


    [EditorBrowsable( EditorBrowsableState.Never )]
    protected override SmartItemAccessibleObject CreateAccessibilityInstance()
    {
      return new KeyStatePanelAccessibleObject( this );
    }

    protected virtual void OnActivatedChanged( EventArgs e )
    {
      if( this.ActivatedChanged != null )
        this.ActivatedChanged( this, e );
    }


    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      if( !m_activated )
        e.SmartPaint.ForeColor = System.Drawing.SystemColors.GrayText;

      base.PaintForeground( e );
    }


    private bool KeyPressed
    {
      get
      {
        // In design mode the key always reads as on, so the panel is drawn in its normal color
        // rather than greyed.
        if( this.DesignMode )
          return true;

        return Win32.KeyPressed( this.VirtualKey );
      }
    }

    private void timer_Tick( object sender, EventArgs e )
    {
      // Flipping the flag is the same as assigning the key state, since this only runs when the
      // two differ; the event comes last so that handlers see the new Activated value.
      if( this.KeyPressed != m_activated )
      {
        m_activated = !m_activated;
        this.Invalidate();
        this.OnActivatedChanged( EventArgs.Empty );
      }
    }

    private void Initialize()
    {
      //First, we have to intialize the timer.
      m_timer = new Timer();
      m_timer.Interval = 300;
      m_timer.Enabled = true;

      //We have to hook the Tick event, otherwise it won't work.
      m_timer.Tick += new EventHandler( this.timer_Tick );
    }

    abstract protected Keys VirtualKey
    {
      get;
    }


    internal class Win32
    {
      [DllImport( "user32.dll", EntryPoint = "GetKeyState" )]
      static extern int GetKeyState( int nVirtKey );

      public static bool KeyPressed( Keys virtualKey )
      {
        // GetKeyState sets the low-order bit while a key is toggled, so this reports the toggle
        // state of Caps Lock, Num Lock or Insert, not whether the key is being held down.
        return ( ( GetKeyState( (int)virtualKey ) & 1 ) == 1 );
      }
    }
  }
}
