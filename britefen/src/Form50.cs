using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Find net name: the net name to look for (up to 16 characters, no spaces).
    public class Form50 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form50()
        {
            Label label1 = new Label();
            Frame(this, "Find net name", 320, 110);
            label1.Text = "Net name:";
            label1.SetBounds(12, 15, 90, 18);
            textBox1.SetBounds(108, 12, 200, 22);
            Controls.AddRange(new Control[] { label1, textBox1 });
            Answers(138, 72);
            ActiveControl = textBox1;
        }
    }
}
