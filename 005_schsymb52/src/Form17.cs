using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // The wizards ask the name of each pin in turn ("k of n").
    public class Form17 : Form
    {
        public TextBox textBox1 = new TextBox { ReadOnly = true, TabStop = false };
        public TextBox textBox2 = new TextBox();
        public int dialogresult;

        public Form17()
        {
            Text = "Pin name";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 120);
            Controls.Add(new Label { Text = "Pin:", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(120, 12, 100, 20);
            Controls.Add(textBox1);
            Controls.Add(new Label { Text = "Pin name:", Location = new Point(10, 45), AutoSize = true });
            textBox2.SetBounds(120, 42, 290, 20);
            Controls.Add(textBox2);
            Button ok = new Button { Text = "OK", Location = new Point(250, 85) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 85) };
            ok.Click += delegate { dialogresult = 1; Close(); };
            cancel.Click += delegate { dialogresult = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
