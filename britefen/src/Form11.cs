/*
 * Shows the old net name read-only beside a box for the new one. The caller fills textBox2, reads
 * textBox1, and checks dr for OK (1) or Cancel (0).
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // (X) track net name: textBox2 = old net name (shown), textBox1 = new net name (16 characters, no spaces).
    public class Form11 : Dialog
    {
        public TextBox textBox2 = new TextBox();
        public TextBox textBox1 = new TextBox();

        public Form11()
        {
            Frame(this, "Track net name", 275, 111, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Old net name:";
            caption1.SetBounds(10, 15, 100, 20);
            textBox2.SetBounds(115, 12, 150, 20);
            // Read-only and out of the tab order, so focus skips it and lands in textBox1.
            textBox2.ReadOnly = true;
            textBox2.TabStop = false;
            Label caption2 = new Label();
            caption2.Text = "New net name:";
            caption2.SetBounds(10, 43, 100, 20);
            textBox1.SetBounds(115, 40, 150, 20);
            Controls.AddRange(new Control[] { caption1, textBox2, caption2, textBox1 });
            Buttons(105, 76);
        }
    }
}
