/*
 * Gives a KeyStatePanel the Num Lock virtual key and the default text "NUM"; the base panel polls
 * that key's toggle state and greys its foreground while the key is off. The four constructors
 * only forward to the matching KeyStatePanel constructors.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.StatusBar
{
  [Description( "Represents a SmartItem designed to be used as a panel that displays the state of the NumLock key for the SmartStatusBar SmartControl." )]
  public class NumStatePanel : KeyStatePanel
  {
    public NumStatePanel()
    {
    }

    public NumStatePanel( string text )
      : base( text )
    {
    }

    public NumStatePanel( int imageIndex )
      : base( imageIndex )
    {
    }

    public NumStatePanel( string text, int imageIndex )
      : base( text, imageIndex )
    {
    }

    protected override Keys VirtualKey
    {
      get
      {
        return Keys.NumLock;
      }
    }

    protected override string DefaultText
    {
      get
      {
        return "NUM";
      }
    }

  }
}
