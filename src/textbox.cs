namespace NumericTextBox {
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Globalization;

  [Serializable]
  public delegate void ModifyNumericValueEventHandler ( object obj, EventArgs e );

  [Serializable]
  public class NumericTextBox:System.Windows.Forms.TextBox {
    private enum EKeyType:int {
      backspace,
      delete,
      insert
    }

    private double min;       //minimum zahl (sollte rel. klein gewhlt werden!) 
    private double max;       //maximale zahl (ebenso rel klein bleiben)
    private bool integer_only; //nur integer?
    private double dvalue;    //wert der textbox als double (gefiltert) 
    private int ivalue;          //bei integerlimitierung der wert als int
    private bool valid;       //prfung ob eingabe oben gltig ist
    private NumberStyles mynumberstyle;    //special case negative sign
    private NumberFormatInfo info;  //seperator etc aus systemeinstellungen
    private EKeyType mykeytype;
    private System.Windows.Forms.ToolTip GeneralToolTip;
    //show ToolTip with info about number
    private bool showGeneralToolTip;    
    private string tooltiptext;    
    private ModifyNumericValueEventHandler modifyNumericValueEvent;

    public NumericTextBox ( IContainer container ) {
      ///
      /// Required for Windows.Forms Class Composition Designer support
      ///
      container.Add ( this );
      InitializeComponent ();

      // The defaults span every finite double, so no range limit applies until Min or Max is set.
      min = -Double.MaxValue;
      max = Double.MaxValue;
      // AllowLeadingSign lets keystroke validation accept negative candidates such as "-3".
      mynumberstyle = NumberStyles.Float | NumberStyles.AllowLeadingSign;
      info = NumberFormatInfo.CurrentInfo;
      GeneralToolTip = new System.Windows.Forms.ToolTip ();
      showGeneralToolTip = true;
    }

    public NumericTextBox () {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent ();
      min = -Double.MaxValue;
      max = Double.MaxValue;
      integer_only = false;
      mynumberstyle = NumberStyles.Float;
      dvalue = 0;
      ivalue = 0;
      mynumberstyle |= NumberStyles.AllowLeadingSign;
      info = NumberFormatInfo.CurrentInfo;
      GeneralToolTip = new System.Windows.Forms.ToolTip ();
      showGeneralToolTip = true;
    }


    public NumericTextBox ( double minimum,double maximum,bool i ) {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent ();
      min = minimum;
      max = maximum;
      dvalue = 0;
      ivalue = 0;

      integer_only = i;

      if ( i )
        mynumberstyle = NumberStyles.Integer;
      else
        mynumberstyle = NumberStyles.Float;
      mynumberstyle |= NumberStyles.AllowLeadingSign;
      info = NumberFormatInfo.CurrentInfo;
      GeneralToolTip = new System.Windows.Forms.ToolTip ();
      showGeneralToolTip = true;
    }//end NumericTextBox

    public bool ShowGeneralToolTip {
      get {
        return showGeneralToolTip;
      }
      set {
        showGeneralToolTip = value;
      }
    }

    #region Properties, Events, Initialization

    ///////////////////////
    // initialisierung 
    ///////////////////////
    public double Min {
      get {
        return min;
      }
      // Setting the bound does not revalidate the existing text; the new limit only applies to
      // later keystrokes.
      set {
        min = value;
      }
    }

    public double Max {
      get {
        return max;
      }
      set {
        max = value;
      }
    }

    //////////////////////////////
    // Wert
    /////////////////////////////////
    public double Dvalue {
      get {
        return dvalue;
      }
    }

    public int Ivalue {
      get {
        return ivalue;
      }
    }
    ///////////////////////////////////
    // integer only Wertebereich
    ///////////////////////////////////
    public bool IsInteger {
      get { 
        return integer_only;
      }
      set {
        // Turning integer mode on only succeeds when the current text has no decimal separator and
        // parses as Int32 inside min..max, with empty text counting as 0. Otherwise the assignment
        // is silently ignored. Turning it off always succeeds.
        int v = 0;
        if ( integer_only ) {
          integer_only = value;

        } else if ( !Text.Contains ( info.NumberDecimalSeparator ) ) {
          if ( this.Text == "" ) {
            v = 0;
            if ( v >= min && v <= max ) integer_only = value;
          } else if ( Int32.TryParse ( this.Text,out v ) ) {
            if ( v >= min && v <= max ) { integer_only = value; ivalue = v; }
          }
        }
      }
    }

    /// <summary>
    /// Synchronized makes subscribing and unsubscribing lock on the instance.
    /// </summary>
    public event ModifyNumericValueEventHandler ModifyNumericValueEvent {
      [System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
      add {
        modifyNumericValueEvent += value;
      }
      [System.Runtime.CompilerServices.MethodImpl ( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
      remove {
        modifyNumericValueEvent -= value;
      }
    }
    #endregion 

    #region EventFunctions

    /// <summary>
    /// Rejects a keystroke by setting Handled when the text it would produce does not parse or
    /// falls outside min..max, widened to take in 0. It relies on NumTextBox_KeyDown having set
    /// mykeytype first, because KeyDown fires before KeyPress for the same key.
    /// </summary>
    private void NumTextBox_KeyPress ( object sender,KeyPressEventArgs e ) {
      string textleft = "";
      string candidate = "";
      string textright = "";
      int selectionIndex = 0;
      double val;

      //setzen des zahlenstils, je nachdem ob nur integer erlaubt sind oder nicht
      if ( IsInteger )
        mynumberstyle = NumberStyles.Integer;
      else
        mynumberstyle = NumberStyles.Float;

      // Control characters such as Ctrl+C, Ctrl+V, Ctrl+X and Ctrl+A are left to the TextBox.
      if ( mykeytype == EKeyType.insert && Char.IsControl ( e.KeyChar ) ) return;

      //wenn einfach nur zeichen vorangestellt wird drf es nicht neu interpretiert werden
      //insbesondere der fall bei '-' fr negative zahlen, ein positives vorzeichen entspricht
      //wird hier als einfaches zeichen angefgt...
      if ( ( this.Text.Length == 0 && !( e.KeyChar.ToString () == info.NegativeSign || e.KeyChar.ToString () == info.PositiveSign || e.KeyChar.ToString () == info.NumberDecimalSeparator ) ) ||
          this.Text.Length > 0 ) {
        // The candidate text rebuilt below is what the box would hold after this key; only that
        // string is validated, never the current Text.
        if ( this.Text.Length == 0 ) {
          candidate = e.KeyChar.ToString ();      //texbox ist leer, fge zeichen hintenan
        } else {
          switch ( mykeytype ) {
            case EKeyType.backspace:
              // fall backslash [-] and no nummericls
              if ( ( this.Text.Length == 2 &&
                ( this.Text.Substring ( 0, 1 ) == info.PositiveSign ||
                this.Text.Substring ( 0, 1 ) == info.NegativeSign ) ) ||
                this.Text.Substring ( 0, 1 ) == info.NumberDecimalSeparator ) {
                valid = true;
                ivalue = 0;
                dvalue = 0;
                return;
              }

              // Backspace removes the selection, else the character just before the caret; at
              // position 0 it removes the first character instead.
              if ( this.SelectionLength > 0 )
                selectionIndex = this.SelectionStart;
              else if ( this.SelectionStart > 0 )
                selectionIndex = this.SelectionStart - 1;
              else
                selectionIndex = 0;

              //suche zeichenvor der cursorposition zur bercksichtigung des backspace ohne Tastendruck
              textleft = this.Text.Substring ( 0,selectionIndex ); //mache einfachste Behandlung das entfernen des letzten zeichens
              textright = this.Text.Substring ( selectionIndex + Math.Max ( this.SelectionLength,1 ) );
              candidate = textleft + textright;
              break;
            case EKeyType.delete:
              textleft = this.Text.Substring ( 0,this.SelectionStart );
              textright = this.Text.Substring ( this.SelectionStart + 1 );
              candidate = textleft + textright;
              break;

            // The typed character replaces the selection at the caret position, and the text after
            // it is kept as is.
            case EKeyType.insert:
              textleft = this.Text.Substring ( 0,this.SelectionStart );
              textright = this.Text.Substring ( this.SelectionStart + this.SelectionLength );
              candidate = textleft + e.KeyChar.ToString () + textright;
              break;
          }
        }

        val = 0;
        valid = false;
        // An empty candidate or a lone sign or separator is checked as "0". The range takes in 0,
        // so that a partial entry such as "1" on the way to "15" with min = 10 is let through.
        if ( candidate == "" || candidate == info.NumberDecimalSeparator || candidate == info.PositiveSign ||
          candidate == info.NegativeSign ) candidate = "0";

        /////////////////////////////////////
        /// wenn aus gefiltertem Werte eine gltige Zahl werden kann ok, ansonsten versperren
        /////////////////////////////////////
        if ( Double.TryParse ( candidate,mynumberstyle,info,out val ) ) {
          if ( val >= Math.Min ( min,0 ) && val <= Math.Max ( max,0 ) ) {
            valid = true;
          }//else do nothing, because not valid at the moment
        } 

        if ( !valid )
          e.Handled = true;//if not valid dont handle character event
      } else {
        valid = true; //ansonsten ist aktuell alles ok
      }
    }
    #endregion 

    #region TextChangedHandling

    /// <summary>
    /// Ivalue is updated only in integer mode and Dvalue only otherwise, so the other one keeps its
    /// last value. If the text does not parse, neither value changes and no event fires.
    /// </summary>
    private void NumTextBox_TextChanged ( object sender,EventArgs e ) {
      int v;

      double d;
      // A lone sign or separator is an unfinished entry and counts as 0.
      if ( this.Text == "" || this.Text == info.NumberDecimalSeparator || this.Text == info.PositiveSign ||
        this.Text == info.NegativeSign ) {
        ivalue = 0;
        dvalue = 0;
        FireModifyEvent ();
      } else {
        if ( IsInteger ) {
          if ( Int32.TryParse ( this.Text,mynumberstyle,null,out v ) ) {
            ivalue = v;
            FireModifyEvent ();
          }
        } else {
          if ( Double.TryParse ( this.Text,mynumberstyle,null,out d ) ) {
            dvalue = d;
            FireModifyEvent ();
          }
        }
      }
    }

    /// <summary>
    /// Records which kind of edit is coming so NumTextBox_KeyPress can rebuild the candidate text.
    /// Delete produces no KeyPress, so it is validated here against the same min..max rule.
    /// </summary>
    private void NumTextBox_KeyDown ( object sender,KeyEventArgs e ) {
      string textleft = "";
      string textright = "";
      string all = "";
      double v;
      mykeytype = EKeyType.insert;
      switch ( e.KeyCode ) {
        case Keys.Back:
          mykeytype = EKeyType.backspace;
          break;
        case Keys.Delete:
          mykeytype = EKeyType.delete;
          if ( this.Text.Length > 0 ) {
            textleft = this.Text.Substring ( 0,this.SelectionStart );
            // With the caret at the end, Delete removes nothing, so the right part stays empty.
            if ( this.SelectionStart != this.Text.Length ) {
              textright = this.Text.Substring ( this.SelectionStart + Math.Max ( this.SelectionLength,1 ) );
            }
            all = textleft + textright;
            // Deleting down to a lone sign leaves an unfinished entry. It is allowed, and the
            // values are reset to 0.
            if ( all == info.NegativeSign || all == info.PositiveSign ) {
              ivalue = 0;
              dvalue = 0;
              valid = true;
              break;
            }
          } else {
            all = "0";
          }
          v = 0;
          valid = false;
          if ( all == "" ) all = "0";
          if ( Double.TryParse ( all,mynumberstyle,null,out v ) ) {
            if ( v >= Math.Min ( min,0 ) && v <= Math.Max ( max,0 ) ) {
              valid = true;
            }//else do nothing, because not valid at the moment
          }
          if ( !valid ) e.Handled = true;
          break;
        default:
          mykeytype = EKeyType.insert;
          break;
      }
    }

    #endregion

    #region ModifyNumericValueEventHandling

    /// <summary>
    /// Handler exceptions are caught here and reported in a message box, so a failing subscriber
    /// cannot break the text box's own key and text handling.
    /// </summary>
    private void FireModifyEvent () {
      if ( modifyNumericValueEvent != null ) {
        try {
          modifyNumericValueEvent ( this,EventArgs.Empty );
        }
        catch ( Exception ) {
          System.Windows.Forms.MessageBox.Show ( "An Error occured during event-firing in NumericTextBox.","Ups",MessageBoxButtons.OK,MessageBoxIcon.Error );
        }
      }
    }
    #endregion

    #region DisplayToolTip using System.Windows.Forms.ToolTip Object
    private void NumericTextBox_MouseHover ( object sender,EventArgs e ) {
      if ( showGeneralToolTip == true ) {
        // The range is read when the pointer hovers, so later changes to Min or Max show up in the
        // hint.
        tooltiptext = "Number between " + min.ToString () + " and " + max.ToString ();
        GeneralToolTip.SetToolTip ( this,tooltiptext );
        GeneralToolTip.Show ( tooltiptext,this );
      }
    }
    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose ( bool disposing ) {
      if ( disposing && components != null ) {
        components.Dispose ();
      }
      if ( disposing ) GeneralToolTip.Dispose ();
      base.Dispose ( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent () {
      // These handlers are what make the control numeric. All constructors call this method, so
      // every instance validates input.
      this.SuspendLayout ();
      this.TextChanged += new System.EventHandler ( this.NumTextBox_TextChanged );
      this.KeyDown += new System.Windows.Forms.KeyEventHandler ( this.NumTextBox_KeyDown );
      this.KeyPress += new System.Windows.Forms.KeyPressEventHandler ( this.NumTextBox_KeyPress );
      this.MouseHover += new System.EventHandler ( this.NumericTextBox_MouseHover );
      this.ResumeLayout ( false );
    }
    #endregion

    #region Private IContainer components = null;  
    ///
    /// Required field for Designer support.
    ///
    private IContainer components = null;
    #endregion

  }//end textbox class
}//end namespace
