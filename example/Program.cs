/*
 * Shows a form with two numeric text boxes, one taking decimals from -10 to 100 and one taking
 * integers from 10 to 1000. Each box copies its value into the label beside it whenever it raises
 * ModifyNumericValueEvent.
 */
namespace NumericTextBoxExample {
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;

  /// <summary>
  /// A form that hosts two NumericTextBoxes the way a designer-built form does, each with a
  /// label that shows its value.
  /// </summary>
  public class ExampleForm:Form {
    /// <summary>
    /// Holds decimalBox, which registers itself here through its constructor, so Dispose releases
    /// it along with the form.
    /// </summary>
    private IContainer components = new Container ();
    private NumericTextBox.NumericTextBox decimalBox;
    private NumericTextBox.NumericTextBox integerBox;
    private Label decimalLabel = new Label ();
    private Label integerLabel = new Label ();

    public ExampleForm () {
      Text = "NumericTextBox example";
      ClientSize = new System.Drawing.Size ( 300,80 );

      decimalBox = new NumericTextBox.NumericTextBox ( components );
      decimalBox.Min = -10;
      decimalBox.Max = 100;
      decimalBox.SetBounds ( 10,10,120,20 );
      decimalBox.ModifyNumericValueEvent += new NumericTextBox.ModifyNumericValueEventHandler ( this.DecimalBox_Modify );
      decimalLabel.SetBounds ( 140,12,150,20 );

      //nur integer von 10 bis 1000
      integerBox = new NumericTextBox.NumericTextBox ( 10,1000,true );
      integerBox.SetBounds ( 10,45,120,20 );
      integerBox.ModifyNumericValueEvent += new NumericTextBox.ModifyNumericValueEventHandler ( this.IntegerBox_Modify );
      integerLabel.SetBounds ( 140,47,150,20 );

      Controls.AddRange ( new Control[] { decimalBox,decimalLabel,integerBox,integerLabel } );
    }

    private void DecimalBox_Modify ( object obj,EventArgs e ) {
      // An empty box or a lone sign reads as 0, so the label then shows 0.
      decimalLabel.Text = decimalBox.Dvalue.ToString ();
    }

    private void IntegerBox_Modify ( object obj,EventArgs e ) {
      integerLabel.Text = integerBox.Ivalue.ToString ();
    }

    protected override void Dispose ( bool disposing ) {
      if ( disposing ) {
        // integerBox is not in components; it is released as a child control by base.Dispose.
        components.Dispose ();
      }
      base.Dispose ( disposing );
    }

    /// <summary>
    /// Windows Forms needs a single-threaded apartment on the UI thread.
    /// </summary>
    [STAThread]
    static void Main () {
      Application.Run ( new ExampleForm () );
    }
  }
}
