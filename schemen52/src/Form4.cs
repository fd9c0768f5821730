using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // New schematic / clear schematic: asks before the schematic is cleared.
    public class Form4 : Dialog
    {
        public Form4()
        {
            Text = "Clear schematic";
            Frame(this, 420, 90);
            Controls.Add(new Label { Text = "The current schematic will be cleared. Continue ?", Location = new Point(10, 15), AutoSize = true });
            // The buttons are the only input; the caller reads which one closed it.
            Buttons(this, 250, 55);
        }
    }
}
