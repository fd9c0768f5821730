/*
 * Builds a fixed one-box dialog that takes the layer for a new copper pour.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Add copper pour: textBox1 = layer of the pour.
    public class Form6 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form6()
        {
            Frame(this, "Add copper pour", 345, 83, taskbar: false);
            Label caption1 = new Label();
            // The caption allows 1-127, not the 0-127 that other layer dialogs show; the form
            // itself does not enforce either range.
            caption1.Text = "Copper pour layer (1-127):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
