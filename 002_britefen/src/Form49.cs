using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Vias out of range, one via at a time: OK (dr = 1) goes to the next via, Cancel (dr = 0) stops;
    // checkBox1 with OK stays on this via to edit it.
    public class Form49 : Form
    {
        public int dr;
        public TextBox textBox1 = new TextBox();
        public CheckBox checkBox1 = new CheckBox();

        public Form49()
        {
            Label label1 = new Label();
            Button button1 = new Button();
            Button button2 = new Button();
            Text = "Via hole too small";
            ClientSize = new Size(320, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.Manual;
            label1.Text = "Via hole size (thou):";
            label1.SetBounds(12, 15, 190, 18);
            textBox1.ReadOnly = true;
            textBox1.SetBounds(208, 12, 100, 22);
            checkBox1.Text = "Stop here to edit this via";
            checkBox1.SetBounds(12, 44, 296, 22);
            button1.Text = "Next";
            button1.DialogResult = DialogResult.OK;
            button1.SetBounds(138, 102, 80, 26);
            button1.Click += delegate { dr = 1; };
            button2.Text = "Stop";
            button2.DialogResult = DialogResult.Cancel;
            button2.SetBounds(228, 102, 80, 26);
            Controls.AddRange(new Control[] { label1, textBox1, checkBox1, button1, button2 });
            AcceptButton = button1;
            CancelButton = button2;
            VisibleChanged += delegate { if (Visible) dr = 0; };
        }
    }
}
