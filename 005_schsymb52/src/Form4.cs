using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Asks before the definition being edited is cleared (new definition, scan library).
    public class Form4 : Form
    {
        public int dr;

        public Form4()
        {
            Text = "Definitions";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "The current definition will be lost. Continue ?", Location = new Point(10, 15), AutoSize = true });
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
