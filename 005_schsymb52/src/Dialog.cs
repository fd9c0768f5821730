using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // What the dialogs that answer in dr share: a fixed frame, and OK (dr = 1) and Cancel (dr = 0) buttons that close them.
    public class Dialog : Form
    {
        public int dr;

        protected void Frame(int width, int height)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(width, height);
        }

        // OK at (x, y), Cancel beside it.
        protected void Buttons(int x, int y)
        {
            Button ok = new Button { Text = "OK", Location = new Point(x, y) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(x + 85, y) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
