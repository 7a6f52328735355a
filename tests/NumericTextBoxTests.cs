namespace NumericTextBox.Tests {
  using System;
  using System.ComponentModel;
  using System.Globalization;
  using System.Windows.Forms;
  using Xunit;

  /// <summary>
  /// Drives the box as a form would: its handle is created, and each key reaches WndProc as
  /// WM_KEYDOWN and then WM_CHAR, so the box's handlers and the TextBox's own editing both run.
  /// </summary>
  internal class KeyBox:NumericTextBox {
    public KeyBox ( double minimum,double maximum,bool i ) : base ( minimum,maximum,i ) {
      CreateHandle ();
    }

    public KeyBox ( IContainer container ) : base ( container ) {
      CreateHandle ();
    }

    public void Key ( Keys code,char c ) {
      Message m = Message.Create ( Handle,0x100,(IntPtr)(int)code,IntPtr.Zero );
      WndProc ( ref m );
      if ( c != '\0' ) {
        m = Message.Create ( Handle,0x102,(IntPtr)c,IntPtr.Zero );
        WndProc ( ref m );
      }
    }

    public void Type ( string keys ) {
      foreach ( char c in keys ) {
        if ( c >= '0' && c <= '9' ) Key ( Keys.D0 + ( c - '0' ),c );
        else if ( c == '.' ) Key ( Keys.OemPeriod,c );
        else if ( c == '-' ) Key ( Keys.OemMinus,c );
        else Key ( (Keys)char.ToUpperInvariant ( c ),c );
      }
    }

    public void Back () {
      Key ( Keys.Back,'\b' );
    }

    public void Delete () {
      Key ( Keys.Delete,'\0' );
    }
  }

  public class NumericTextBoxTests {
    public NumericTextBoxTests () {
      // the box takes its separator and signs from the culture current when it is made
      CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Fact]
    public void TypingLetsThroughOnlyNumbersInsideMinMax () {
      KeyBox box = new KeyBox ( -10,100,false );
      box.Type ( "12a3.5" );
      Assert.Equal ( "12.5",box.Text );
      box.Max = 12;
      box.Type ( "1" );
      Assert.Equal ( "12.5",box.Text );

      box = new KeyBox ( -10,100,false );
      box.Type ( "-51" );
      Assert.Equal ( "-5",box.Text );

      // on the way to 15 the partial entry 1 lies below Min
      box = new KeyBox ( 10,100,false );
      box.Type ( "15" );
      Assert.Equal ( "15",box.Text );
      // Ctrl+V reaches KeyPress as a control character, which is left to the TextBox
      bool refused = true;
      box.KeyPress += delegate ( object obj,KeyPressEventArgs e ) { refused = e.Handled; };
      box.Key ( Keys.V,(char)0x16 );
      Assert.False ( refused );
    }

    [Fact]
    public void BackspaceAndDeleteKeepTheTextInsideMinMax () {
      KeyBox box = new KeyBox ( -10,100,false );
      box.Type ( "-5.5" );
      box.SelectionStart = 2;
      box.Delete ();
      Assert.Equal ( "-5.5",box.Text );
      box.SelectionStart = 3;
      box.Back ();
      Assert.Equal ( "-5.5",box.Text );

      // with Min above 0 the box can still be emptied on the way to another number
      box = new KeyBox ( 10,100,false );
      box.Text = "15";
      box.SelectionStart = 0;
      box.Delete ();
      box.SelectionStart = 1;
      box.Back ();
      Assert.Equal ( "",box.Text );
    }

    [Fact]
    public void ValueAndEventFollowTheText () {
      KeyBox box = new KeyBox ( -10,100,false );
      int fired = 0;
      box.ModifyNumericValueEvent += delegate ( object obj,EventArgs e ) { fired++; };
      box.Type ( "7.5" );
      Assert.Equal ( 7.5,box.Dvalue );
      Assert.Equal ( 3,fired );
      box.Back ();
      box.Back ();
      box.Back ();
      Assert.Equal ( "",box.Text );
      Assert.Equal ( 0,box.Dvalue );
      // a lone sign counts as 0 too, and still raises the event
      box.Type ( "-" );
      Assert.Equal ( 7,fired );
      Assert.Equal ( 0,box.Dvalue );
    }

    [Fact]
    public void IntegerModeRefusesTheSeparator () {
      KeyBox box = new KeyBox ( 0,1000,true );
      box.Type ( "7.5" );
      Assert.Equal ( "75",box.Text );
      Assert.Equal ( 75,box.Ivalue );
    }

    [Fact]
    public void IsIntegerTurnsOnOnlyForAnInt32InsideMinMax () {
      KeyBox box = new KeyBox ( -10,100,false );
      box.Type ( "1.5" );
      box.IsInteger = true;
      Assert.False ( box.IsInteger );
      box.Back ();
      box.Back ();
      box.Max = 0;
      box.IsInteger = true;
      Assert.False ( box.IsInteger );
      box.Max = 100;
      box.IsInteger = true;
      Assert.True ( box.IsInteger );
      box.IsInteger = false;
      Assert.False ( box.IsInteger );

      // an empty box counts as 0
      box = new KeyBox ( 5,10,false );
      box.IsInteger = true;
      Assert.False ( box.IsInteger );
    }

    [Fact]
    public void DesignerContainerHoldsAndDisposesTheBox () {
      Container components = new Container ();
      KeyBox box = new KeyBox ( components );
      Assert.Same ( box,components.Components[0] );
      box.Type ( "4x2" );
      Assert.Equal ( "42",box.Text );
      components.Dispose ();
      Assert.True ( box.IsDisposed );
    }

    [Fact]
    public void CandidateTextFollowsTheCaret () {
      KeyBox box = new KeyBox ( -10,60,false );
      box.Type ( "9" );
      box.SelectionStart = 0;
      box.Type ( "5" );
      Assert.Equal ( "59",box.Text );
      // Backspace at the start and Delete at the end remove nothing
      box.SelectionStart = 0;
      box.Back ();
      box.SelectionStart = 2;
      box.Delete ();
      Assert.Equal ( "59",box.Text );
      // a typed digit or a lone sign replaces the selection
      box.SelectAll ();
      box.Type ( "7" );
      Assert.Equal ( "7",box.Text );
      box.SelectAll ();
      box.Type ( "-" );
      Assert.Equal ( "-",box.Text );
    }

    [Fact]
    public void DeletingDownToALoneSignIsAllowed () {
      KeyBox box = new KeyBox ( -10,100,false );
      box.Type ( "-5" );
      box.Back ();
      Assert.Equal ( "-",box.Text );
      box.Type ( "5" );
      box.SelectionStart = 1;
      box.Delete ();
      Assert.Equal ( "-",box.Text );
    }
  }
}
