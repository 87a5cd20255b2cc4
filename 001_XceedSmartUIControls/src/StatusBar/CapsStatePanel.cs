/*
 * Gives a KeyStatePanel the Caps Lock virtual key and the default text "CAPS"; the base panel
 * polls that key's toggle state and greys its foreground while the key is off. The four
 * constructors only forward to the matching KeyStatePanel constructors.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.StatusBar
{
  [Description( "Represents a SmartItem designed to be used as a panel that displays the state of the CAPS key for the SmartStatusBar SmartControl." )]
  public class CapsStatePanel : KeyStatePanel
  {
    public CapsStatePanel()
    {
    }

    public CapsStatePanel( string text )
      : base( text )
    {
    }

    public CapsStatePanel( int imageIndex )
      : base( imageIndex )
    {
    }

    public CapsStatePanel( string text, int imageIndex )
      : base( text, imageIndex )
    {
    }


    protected override Keys VirtualKey
    {
      get
      {
        return Keys.Capital;
      }
    }

    protected override string DefaultText
    {
      get
      {
        return "CAPS";
      }
    }

  }
}
