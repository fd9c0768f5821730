using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // New text (Form1.MouseDown.cs, F6 new text): the string of the new text item (an empty string cancels).
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form2 : Form
    {
        public TextBox textBox1 = new TextBox();
        public int dr;

        public Form2()
        {
            Text = "New text";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "Text:", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(200, 12, 210, 20);
            Controls.Add(textBox1);
            Button ok = new Button { Text = "OK", Location = new Point(250, 55) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 55) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
