using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Angle of the current symbol's reference (0-359 degrees).
    public class Window103 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Window103()
        {
            Label label1 = new Label();
            Frame(this, "Reference angle", 320, 110);
            label1.Text = "Reference angle (0-359):";
            label1.SetBounds(12, 15, 190, 18);
            textBox1.SetBounds(208, 12, 100, 22);
            Controls.AddRange(new Control[] { label1, textBox1 });
            Answers(138, 72);
            ActiveControl = textBox1;
        }
    }
}
