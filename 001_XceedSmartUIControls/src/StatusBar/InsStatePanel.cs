/*
 * Gives a KeyStatePanel the Insert virtual key and the default text "INS"; the base panel polls
 * that key's toggle state and greys its foreground while the key is off. The four constructors
 * only forward to the matching KeyStatePanel constructors.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.StatusBar
{
  [Description( "Represents a SmartItem designed to be used as a panel that displays the state of the Insert key for the SmartStatusBar SmartControl." )]
  public class InsStatePanel : KeyStatePanel
  {
     public InsStatePanel()
    {
    }

    public InsStatePanel( string text )
      : base( text )
    {
    }

    public InsStatePanel( int imageIndex )
      : base( imageIndex )
    {
    }

    public InsStatePanel( string text, int imageIndex )
      : base( text, imageIndex )
    {
    }


    protected override Keys VirtualKey
    {
      get
      {
        return Keys.Insert;
      }
    }

    protected override string DefaultText
    {
      get
      {
        return "INS";
      }
    }
  }
}
