using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Thou <-> millimetres converter. Convert (dr = 1) returns to the caller, which fills the other box
    // and shows the form again; Close (dr = 0) ends.
    public class Form311 : Form
    {
        public int dr;
        public RadioButton radioButton1 = new RadioButton();
        public RadioButton radioButton2 = new RadioButton();
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form311()
        {
            Label label1 = new Label();
            Label label2 = new Label();
            Button button1 = new Button();
            Button button2 = new Button();
            Text = "Thou / millimetres";
            ClientSize = new Size(320, 190);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            radioButton1.Text = "Thou to millimetres";
            radioButton1.SetBounds(12, 12, 290, 22);
            radioButton2.Text = "Millimetres to thou";
            radioButton2.SetBounds(12, 36, 290, 22);
            label1.Text = "Thou:";
            label1.SetBounds(12, 75, 120, 18);
            textBox1.SetBounds(138, 72, 170, 22);
            label2.Text = "Millimetres:";
            label2.SetBounds(12, 107, 120, 18);
            textBox2.SetBounds(138, 104, 170, 22);
            button1.Text = "Convert";
            button1.DialogResult = DialogResult.OK;
            button1.SetBounds(138, 152, 80, 26);
            button1.Click += delegate { dr = 1; };
            button2.Text = "Close";
            button2.DialogResult = DialogResult.Cancel;
            button2.SetBounds(228, 152, 80, 26);
            Controls.AddRange(new Control[] { radioButton1, radioButton2, label1, textBox1, label2, textBox2, button1, button2 });
            AcceptButton = button1;
            CancelButton = button2;
            ActiveControl = textBox1;
            VisibleChanged += delegate { if (Visible) dr = 0; };
        }
    }
}
