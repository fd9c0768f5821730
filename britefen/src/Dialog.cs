using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // What the dialogs share: a fixed frame, and an OK and a Cancel button.
    public class Dialog : Form
    {
        public int dr;

        // A fixed frame of this client size without maximise and minimise boxes, centred on the caller;
        // the dialogs that answer in DialogResult only use it too.
        internal static void Frame(Form f, string text, int width, int height, bool taskbar = true)
        {
            f.Text = text;
            f.FormBorderStyle = FormBorderStyle.FixedDialog;
            f.MaximizeBox = false;
            f.MinimizeBox = false;
            f.ShowInTaskbar = taskbar;
            f.StartPosition = FormStartPosition.CenterParent;
            f.ClientSize = new Size(width, height);
        }

        // OK (dr = 1) at x, y and Cancel (dr = 0) beside it, 75 x 25; both close the dialog.
        protected void Buttons(int x, int y)
        {
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(x, y, 75, 25);
            // dr is set before Close, so code that reads dr after the dialog shuts sees the
            // answer.
            ok.Click += delegate { dr = 1; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(x + 85, y, 75, 25);
            cancel.Click += delegate { dr = 0; Close(); };
            // Enter clicks OK and Escape clicks Cancel, so keyboard answers set dr the same way.
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { ok, cancel });
        }

        // OK (DialogResult.OK, dr = 1) at x, y and Cancel (DialogResult.Cancel) beside it, 80 x 26;
        // dr is 0 again each time the dialog shows. Returns the OK button.
        protected Button Answers(int x, int y, string oktext = "OK", string canceltext = "Cancel",
            AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left)
        {
            Button button1 = new Button();
            Button button2 = new Button();
            button1.Text = oktext;
            button1.DialogResult = DialogResult.OK;
            button1.SetBounds(x, y, 80, 26);
            button1.Anchor = anchor;
            // The DialogResult closes a modal dialog on its own; this handler only records dr = 1
            // first.
            button1.Click += delegate { dr = 1; };
            button2.Text = canceltext;
            button2.DialogResult = DialogResult.Cancel;
            button2.SetBounds(x + 90, y, 80, 26);
            button2.Anchor = anchor;
            Controls.AddRange(new Control[] { button1, button2 });
            AcceptButton = button1;
            CancelButton = button2;
            // Resetting on show keeps an earlier OK from carrying into a reused dialog's answer.
            VisibleChanged += delegate { if (Visible) dr = 0; };
            return button1;
        }
    }
}
