/*
 * Asks for one track width, answered through DialogResult from Answers rather than dr alone; this
 * frame also shows in the taskbar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Minimum / maximum track width (thou, 1-2000) for every track.
    public class Form107 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form107()
        {
            Label label1 = new Label();
            Frame(this, "Track width", 320, 110);
            label1.Text = "Track width (thou, 1-2000):";
            label1.SetBounds(12, 15, 190, 18);
            textBox1.SetBounds(208, 12, 100, 22);
            Controls.AddRange(new Control[] { label1, textBox1 });
            // OK spans 138–218 and Cancel 228–308, inside the 320-wide client.
            Answers(138, 72);
            // Focus starts in the box, so typing goes straight into it.
            ActiveControl = textBox1;
        }
    }
}
