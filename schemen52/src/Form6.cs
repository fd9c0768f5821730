using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Unconnected pin scan: an unconnected pin is at the centre of the screen; continue the scan?
    public class Form6 : Dialog
    {
        public Form6()
        {
            Text = "Unconnected pin scan";
            Frame(this, 420, 90);
            Controls.Add(new Label { Text = "Unconnected pin found (centre of the screen). Continue the scan ?", Location = new Point(10, 15), AutoSize = true });
            // OK continues the scan and Cancel ends it; the form holds no other input.
            Buttons(this, 250, 55);
        }
    }
}
