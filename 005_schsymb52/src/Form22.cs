using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Scan library: show the next or previous definition, or exit keeping the one shown (Cancel clears it).
    public class Form22 : Form
    {
        public RadioButton radioButton1 = new RadioButton { Text = "Next definition" };
        public RadioButton radioButton2 = new RadioButton { Text = "Previous definition" };
        public RadioButton radioButton3 = new RadioButton { Text = "Exit, keep this definition" };
        public int dr;

        public Form22()
        {
            Text = "Scan library";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(260, 150);
            RadioButton[] buttons = { radioButton1, radioButton2, radioButton3 };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetBounds(20, 10 + i * 30, 230, 24);
                Controls.Add(buttons[i]);
            }
            Button ok = new Button { Text = "OK", Location = new Point(90, 115) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(175, 115) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
