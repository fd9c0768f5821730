using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Units for the sizes that follow: inches (radioButton1) or millimetres (radioButton2).
    public class Form44 : Form
    {
        public int dr;
        public RadioButton radioButton1 = new RadioButton();
        public RadioButton radioButton2 = new RadioButton();

        public Form44()
        {
            Button button1 = new Button();
            Button button2 = new Button();
            Text = "Units";
            ClientSize = new Size(320, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            radioButton1.Text = "Inches";
            radioButton1.SetBounds(12, 12, 200, 22);
            radioButton2.Text = "Millimetres";
            radioButton2.SetBounds(12, 38, 200, 22);
            button1.Text = "OK";
            button1.DialogResult = DialogResult.OK;
            button1.SetBounds(138, 72, 80, 26);
            button1.Click += delegate { dr = 1; };
            button2.Text = "Cancel";
            button2.DialogResult = DialogResult.Cancel;
            button2.SetBounds(228, 72, 80, 26);
            Controls.AddRange(new Control[] { radioButton1, radioButton2, button1, button2 });
            AcceptButton = button1;
            CancelButton = button2;
            VisibleChanged += delegate { if (Visible) dr = 0; };
        }
    }
}
