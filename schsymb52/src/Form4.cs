using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Asks before the definition being edited is cleared (new definition, scan library).
    public class Form4 : Dialog
    {
        public Form4()
        {
            Text = "Definitions";
            Frame(this, 420, 90);
            // No field is exposed: the only answer is how the dialog closed.
            Controls.Add(new Label { Text = "The current definition will be lost. Continue ?", Location = new Point(10, 15), AutoSize = true });
            Buttons(250, 55);
        }
    }
}
