using System;
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // What the dialogs share: a fixed frame, and OK (dr = 1) and Cancel (dr = 0) buttons that close them.
    public class Dialog : Form
    {
        /// <summary>
        /// Stays 0 when the window is closed any other way, so that reads as Cancel.
        /// </summary>
        public int dr;

        // The fixed frame; the dialogs that answer otherwise use it too.
        internal static void Frame(Form f, int width, int height)
        {
            f.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Fixed border and no maximize or minimize, so the laid-out size holds.
            f.MaximizeBox = f.MinimizeBox = false;
            f.StartPosition = FormStartPosition.CenterParent;
            f.ClientSize = new Size(width, height);
        }

        // OK at (x, y), Cancel beside it: they answer 1 and 0 and close the dialog.
        internal static void Buttons(Form f, int x, int y, Action<int> answer)
        {
            Button ok = new Button { Text = "OK", Location = new Point(x, y) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(x + 85, y) };
            ok.Click += delegate { answer(1); f.Close(); };
            cancel.Click += delegate { answer(0); f.Close(); };
            f.Controls.Add(ok);
            f.Controls.Add(cancel);
            // Enter and Esc click these buttons, so the answer is set from the keyboard too.
            f.AcceptButton = ok;
            f.CancelButton = cancel;
        }

        protected void Buttons(int x, int y)
        {
            Buttons(this, x, y, answer => dr = answer);
        }
    }
}
