using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // The name the definition is stored under in the library.
    public class Form6 : Form
    {
        public TextBox textBox1 = new TextBox();
        public int dr;

        public Form6()
        {
            Text = "Add to library";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "Definition name:", Location = new Point(10, 15), AutoSize = true });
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
