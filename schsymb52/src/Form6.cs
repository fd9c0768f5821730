/*
 * One-field dialog built on Dialog; the caller reads the name the definition is stored under from
 * textBox1.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // The name the definition is stored under in the library.
    public class Form6 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form6()
        {
            Text = "Add to library";
            Frame(this, 420, 90);
            Controls.Add(new Label { Text = "Definition name:", Location = new Point(10, 15), AutoSize = true });
            // At 210 wide, against 80 in the numeric dialogs, the box leaves room for a name.
            textBox1.SetBounds(200, 12, 210, 20);
            Controls.Add(textBox1);
            Buttons(250, 55);
        }
    }
}
