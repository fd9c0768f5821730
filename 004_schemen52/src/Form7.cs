using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Net name: renames the net of the current line (no spaces, up to 16 characters).
    public class Form7 : Form
    {
        public TextBox textBox2 = new TextBox();
        public TextBox textBox1 = new TextBox();
        public int dr;

        public Form7()
        {
            Text = "Net name";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 120);
            Controls.Add(new Label { Text = "Old net name:", Location = new Point(10, 15), AutoSize = true });
            textBox2.SetBounds(200, 12, 210, 20);
            Controls.Add(textBox2);
            Controls.Add(new Label { Text = "New net name:", Location = new Point(10, 45), AutoSize = true });
            textBox1.SetBounds(200, 42, 210, 20);
            Controls.Add(textBox1);
            Button ok = new Button { Text = "OK", Location = new Point(250, 85) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 85) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ActiveControl = textBox1;
        }
    }
}
