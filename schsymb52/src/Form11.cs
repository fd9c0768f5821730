/*
 * Asks for one size for all pins in a single narrow text box. OK sets dr to 1 and Cancel sets it
 * to 0, and each closes the dialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // The size given to every pin.
    public class Form11 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form11()
        {
            Text = "All pin size";
            Frame(this, 420, 90);
            Controls.Add(new Label { Text = "Size of all pins (0-3):", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(200, 12, 40, 20);
            Controls.Add(textBox1);
            Buttons(250, 55);
        }
    }
}
