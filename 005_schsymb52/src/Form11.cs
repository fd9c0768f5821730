using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // The size given to every pin.
    public class Form11 : Form
    {
        public TextBox textBox1 = new TextBox();
        public int dr;

        public Form11()
        {
            Text = "All pin size";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "Size of all pins (0-3):", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(200, 12, 40, 20);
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
