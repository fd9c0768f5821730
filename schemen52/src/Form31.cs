/*
 * Builds the unit-converter window: a direction choice between two radio buttons, a thou box and a
 * mm box, and Convert and Close buttons, all placed with the shared Dialog helpers.
 */
using System.Windows.Forms;

namespace schemen52
{
    // Imperial/Metric converter: Convert writes the result into the other box and the form is shown again; Close ends.
    public class Form31 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton { Text = "Thou to mm" };
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form31()
        {
            Text = "Imperial/Metric converter";
            Frame(this, 420, 150);
            // radioButton2 stays local, so radioButton1 is the only direction a caller can read;
            // the two share one container, so checking one clears the other.
            RadioButton radioButton2 = new RadioButton { Text = "mm to thou" };
            radioButton2.SetBounds(200, 10, 150, 24);
            Controls.Add(radioButton2);
            radioButton1.SetBounds(10, 10, 150, 24);
            Controls.Add(radioButton1);
            Row(this, "Thou:", textBox1, 200, 45, 120);
            Row(this, "mm:", textBox2, 200, 75, 120);
            Buttons(this, 250, 115, "Convert", "Close");
            ActiveControl = textBox1;
            CancelWhenShownAgain();
        }
    }
}
