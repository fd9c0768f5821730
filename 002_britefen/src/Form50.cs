using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Find net name: the net name to look for (up to 16 characters, no spaces).
    public class Form50 : Form
    {
        public int dr;
        public TextBox textBox1 = new TextBox();

        public Form50()
        {
            Label label1 = new Label();
            Button button1 = new Button();
            Button button2 = new Button();
            Text = "Find net name";
            ClientSize = new Size(320, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            label1.Text = "Net name:";
            label1.SetBounds(12, 15, 90, 18);
            textBox1.SetBounds(108, 12, 200, 22);
            button1.Text = "OK";
            button1.DialogResult = DialogResult.OK;
            button1.SetBounds(138, 72, 80, 26);
            button1.Click += delegate { dr = 1; };
            button2.Text = "Cancel";
            button2.DialogResult = DialogResult.Cancel;
            button2.SetBounds(228, 72, 80, 26);
            Controls.AddRange(new Control[] { label1, textBox1, button1, button2 });
            AcceptButton = button1;
            CancelButton = button2;
            ActiveControl = textBox1;
            VisibleChanged += delegate { if (Visible) dr = 0; };
        }
    }
}
