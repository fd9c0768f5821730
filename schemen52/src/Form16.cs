/*
 * Locate symbol dialog: a tall list of reference types placed by hand, and below it a number field
 * and the buttons, placed with the shared Row and Buttons helpers.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Locate symbol: reference type and number of the symbol to find.
    public class Form16 : Dialog
    {
        public ListBox listBox1 = new ListBox();
        public TextBox textBox1 = new TextBox();

        public Form16()
        {
            Text = "Locate symbol";
            Frame(this, 340, 360);
            Controls.Add(new Label { Text = "Reference type:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 320, 255);
            Controls.Add(listBox1);
            Row(this, "Reference number:", textBox1, 200, 295, 80);
            Buttons(this, 170, 325);
            // Focus starts on the number field, even though the list comes first.
            ActiveControl = textBox1;
        }
    }
}
