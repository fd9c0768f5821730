using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Vias out of range, one via at a time: OK (dr = 1) goes to the next via, Cancel (dr = 0) stops;
    // checkBox1 with OK stays on this via to edit it.
    public class Form49 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public CheckBox checkBox1 = new CheckBox();

        public Form49()
        {
            Label label1 = new Label();
            Frame(this, "Via hole too small", 320, 140);
            StartPosition = FormStartPosition.Manual;
            label1.Text = "Via hole size (thou):";
            label1.SetBounds(12, 15, 190, 18);
            textBox1.ReadOnly = true;
            textBox1.SetBounds(208, 12, 100, 22);
            checkBox1.Text = "Stop here to edit this via";
            checkBox1.SetBounds(12, 44, 296, 22);
            Controls.AddRange(new Control[] { label1, textBox1, checkBox1 });
            Answers(138, 102, "Next", "Stop");
        }
    }
}
