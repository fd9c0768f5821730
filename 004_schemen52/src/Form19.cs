using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Find netname: the net name to look for (no spaces, up to 16 characters).
    public class Form19 : Form
    {
        public TextBox textBox1 = new TextBox();

        public Form19()
        {
            Text = "Find netname";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "Net name:", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(200, 12, 210, 20);
            Controls.Add(textBox1);
            Button ok = new Button { Text = "OK", Location = new Point(250, 55), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 55), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
