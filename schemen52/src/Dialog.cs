using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // What the dialogs share: a fixed frame, fields with their labels, OK and Cancel buttons that close them.
    // A Dialog answers in dr (OK 1, Cancel 0); the dialogs whose callers read DialogResult stay Forms and use the same helpers.
    public class Dialog : Form
    {
        public int dr;

        internal static void Frame(Form f, int width, int height)
        {
            f.FormBorderStyle = FormBorderStyle.FixedDialog;
            f.MaximizeBox = f.MinimizeBox = false;
            f.StartPosition = FormStartPosition.CenterParent;
            f.ClientSize = new Size(width, height);
        }

        // The label at the left, the field at (x, y).
        internal static void Row(Form f, string label, Control c, int x, int y, int width)
        {
            // Placing the label at y + 3 lines its text up with the 20-pixel-high field beside it.
            f.Controls.Add(new Label { Text = label, Location = new Point(10, y + 3), AutoSize = true });
            c.SetBounds(x, y, width, 20);
            f.Controls.Add(c);
        }

        // OK at (x, y), Cancel beside it.
        internal static void Buttons(Form f, int x, int y, string okText = "OK", string cancelText = "Cancel")
        {
            Button ok = new Button { Text = okText, Location = new Point(x, y) };
            Button cancel = new Button { Text = cancelText, Location = new Point(x + 85, y) };
            // A Dialog sets dr and closes itself. A plain Form gets a DialogResult instead, which
            // closes a modal form and is what its caller reads.
            if (f is Dialog d)
            {
                ok.Click += delegate { d.dr = 1; d.Close(); };
                cancel.Click += delegate { d.dr = 0; d.Close(); };
            }
            else
            {
                ok.DialogResult = DialogResult.OK;
                cancel.DialogResult = DialogResult.Cancel;
            }
            f.Controls.Add(ok);
            f.Controls.Add(cancel);
            // Enter presses OK and Esc presses Cancel.
            f.AcceptButton = ok;
            f.CancelButton = cancel;
        }

        // The caller shows this dialog again after OK: closing it with the window's X is a cancel.
        protected void CancelWhenShownAgain()
        {
            // Without this reset, dr would still hold 1 from the earlier OK when the window's X
            // closes it.
            VisibleChanged += delegate { if (Visible) dr = 0; };
        }
    }
}
