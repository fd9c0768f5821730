using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // New schematic / clear schematic: asks before the schematic is cleared.
    public class Form4 : Form
    {
        public int dr;

        public Form4()
        {
            Text = "Clear schematic";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "The current schematic will be cleared. Continue ?", Location = new Point(10, 15), AutoSize = true });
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
