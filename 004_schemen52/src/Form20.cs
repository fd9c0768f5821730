using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Find netname: the net found is at the centre of the screen; find the next one?
    public class Form20 : Form
    {
        public Form20()
        {
            Text = "Find netname";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(420, 90);
            Location = new Point(0, 0);  // top left, clear of the net shown
            Controls.Add(new Label { Text = "Net found (centre of the screen). Find next ?", Location = new Point(10, 15), AutoSize = true });
            Button ok = new Button { Text = "OK", Location = new Point(250, 55), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 55), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
