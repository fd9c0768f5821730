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
            Dialog.Frame(this, 420, 90);
            // Location is honoured only with a Manual start position. Under the default it would
            // be ignored.
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);  // top left, clear of the net shown
            Controls.Add(new Label { Text = "Net found (centre of the screen). Find next ?", Location = new Point(10, 15), AutoSize = true });
            Dialog.Buttons(this, 250, 55);
        }
    }
}
