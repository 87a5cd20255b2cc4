/*
 * Shows the current date and time as a status-bar panel, building its text from DateTime.Now with
 * the Format pattern and the current culture. A Windows Forms timer created in Initialize fires
 * every 300 ms and rewrites the text on each tick, and a change of Format rewrites it at once. The
 * text is only ever written through base.Text, because the public Text setter refuses all writes.
 * Dispose releases the timer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.StatusBar
{
  [Description( "Represents a SmartItem designed to be used as a panel that displays the date and time for the SmrtStatusBar SmartControl." )]
  public class DateTimePanel : Panel
  {
    #region Static Fields

    //object key for the property storage dictionary
    private static readonly object FormatPropertyKey = new object();

    #endregion Static Fields


    /// <summary>
    /// Owned by this panel: created in Initialize, disposed and cleared in Dispose.
    /// </summary>
    private Timer m_timer;


    public DateTimePanel()
    {
      this.Initialize();
    }

    public DateTimePanel( int imageIndex )
      : base( imageIndex )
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


    #region Format Property

    [Category( "Property Changed" )]
    [Browsable( true )]
    [Description( "Raised when the value if the Format property is changed." )]
    public event EventHandler FormatChanged;

    [Category( "Appearance" )]
    [TypeConverter( "Xceed.SmartUI.Design.DateTimeFormatConverter, Xceed.SmartUI.v3.6.Design, Version=3.6.11215.09100, Culture=neutral, PublicKeyToken=ba83ff368b7563c6" )]
    [DefaultValue( "m" )]
    [Browsable( true )]
    [Description( "A string that defines the culturally appropriate format of displaying dates and times." )]
    [Localizable( true )]
    [MergableProperty( true )]
    public string Format
    {
      get
      {
        // With nothing stored, the format is "m", the standard month/day pattern, matching the
        // DefaultValue attribute.
        return (string)this.GetPropertyValue( FormatPropertyKey, "m" );
      }
      set
      {
        // Assigning the same pattern again does nothing: there is no text rebuild and no
        // FormatChanged.
        if( this.Format != value )
        {
          // The text is made first, so that a new format shows without waiting for a tick. An
          // invalid pattern throws FormatException before the value is stored and the event raised.
          string text = DateTime.Now.ToString( value, CultureInfo.CurrentCulture );
          this.SetPropertyValue( FormatPropertyKey, value );
          this.OnFormatChanged( EventArgs.Empty );
          base.Text = text;
        }
      }
    }

    protected virtual void OnFormatChanged( EventArgs e )
    {
      if( this.FormatChanged != null )
        this.FormatChanged( this, e );
    }

    #endregion Format Property


    #region Text Property

    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    new public string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        // Every write throws NotSupportedException; the displayed text comes only from Format and
        // the clock.
        throw new System.NotSupportedException( "It is not possible to set the text of the DateTimePanel." );
      }
    }

    #endregion Text Property


    /// <summary>
    /// A Windows Forms timer raises Tick on the UI thread, so base.Text can be written directly;
    /// the text can lag the clock by up to one 300 ms interval.
    /// </summary>
    private void timer_Tick( object sender, EventArgs e )
    {
      base.Text = DateTime.Now.ToString( this.Format, CultureInfo.CurrentCulture );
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
  }
}
