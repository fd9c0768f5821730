using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Pin swap: the two pin numbers of the current symbol to swap.
    public class Form15 : Form
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();
        public int dr;

        public Form15()
        {
            Text = "Pin swap";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 120);
            Controls.Add(new Label { Text = "First pin number:", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(200, 12, 80, 20);
            Controls.Add(textBox1);
            Controls.Add(new Label { Text = "Second pin number:", Location = new Point(10, 45), AutoSize = true });
            textBox2.SetBounds(200, 42, 80, 20);
            Controls.Add(textBox2);
            Button ok = new Button { Text = "OK", Location = new Point(250, 85) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 85) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
