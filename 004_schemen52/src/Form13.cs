using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Add lines to symbol: the net name of the line added to an unconnected pin (shown at the centre of the screen).
    public class Form13 : Form
    {
        public TextBox textBox2 = new TextBox();
        public TextBox textBox3 = new TextBox();
        public TextBox textBox1 = new TextBox();
        public CheckBox checkBox1 = new CheckBox { Text = "Skip this pin (add no line)" };
        public int dr;

        public Form13()
        {
            Text = "Add lines to symbol";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 180);
            Controls.Add(new Label { Text = "Pin number:", Location = new Point(10, 15), AutoSize = true });
            textBox2.SetBounds(200, 12, 80, 20);
            Controls.Add(textBox2);
            Controls.Add(new Label { Text = "Pin name:", Location = new Point(10, 45), AutoSize = true });
            textBox3.SetBounds(200, 42, 210, 20);
            Controls.Add(textBox3);
            Controls.Add(new Label { Text = "Net name of the new line:", Location = new Point(10, 75), AutoSize = true });
            textBox1.SetBounds(200, 72, 210, 20);
            Controls.Add(textBox1);
            checkBox1.SetBounds(10, 105, 300, 24);
            Controls.Add(checkBox1);
            Button ok = new Button { Text = "OK", Location = new Point(250, 145) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 145) };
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
