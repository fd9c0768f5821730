using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Tracks out of range: the highest layer allowed (1 up to the last layer).
    public class Form45 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form45()
        {
            Label label1 = new Label();
            Frame(this, "Tracks out of range", 320, 110);
            label1.Text = "Highest layer allowed:";
            label1.SetBounds(12, 15, 190, 18);
            textBox1.SetBounds(208, 12, 100, 22);
            Controls.AddRange(new Control[] { label1, textBox1 });
            Answers(138, 72);
            ActiveControl = textBox1;
        }
    }
}
