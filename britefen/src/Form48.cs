using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Vias out of range: vias whose hole is smaller than this (thou) are shown.
    public class Form48 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form48()
        {
            Label label1 = new Label();
            Frame(this, "Vias out of range", 320, 110);
            label1.Text = "Smallest via hole (thou):";
            label1.SetBounds(12, 15, 190, 18);
            textBox1.SetBounds(208, 12, 100, 22);
            Controls.AddRange(new Control[] { label1, textBox1 });
            Answers(138, 72);
            ActiveControl = textBox1;
        }
    }
}
