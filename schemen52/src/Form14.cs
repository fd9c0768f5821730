/*
 * Symbol value dialog: one 210-pixel text box, with the shared OK and Cancel buttons answering
 * through dr.
 */
using System.Windows.Forms;

namespace schemen52
{
    // Symbol value (up to 100 characters).
    public class Form14 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form14()
        {
            Text = "Symbol value";
            Frame(this, 420, 90);
            Row(this, "Value:", textBox1, 200, 12, 210);
            Buttons(this, 250, 55);
        }
    }
}
