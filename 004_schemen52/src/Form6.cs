using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Unconnected pin scan: an unconnected pin is at the centre of the screen; continue the scan?
    public class Form6 : Form
    {
        public int dr;

        public Form6()
        {
            Text = "Unconnected pin scan";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "Unconnected pin found (centre of the screen). Continue the scan ?", Location = new Point(10, 15), AutoSize = true });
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
