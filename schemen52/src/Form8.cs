using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Load schematic: asks before a schematic that is not empty is replaced.
    public class Form8 : Dialog
    {
        public Form8()
        {
            Text = "Load schematic";
            Frame(this, 420, 90);
            Controls.Add(new Label { Text = "The schematic is not empty and will be replaced. Continue ?", Location = new Point(10, 15), AutoSize = true });
            // OK replaces the schematic and Cancel keeps it; there is no other input.
            Buttons(this, 250, 55);
        }
    }
}
