/*
 * Asks for the pitch used to line symbols up vertically. The caller reads textBox1 and checks dr
 * for OK (1) or Cancel (0).
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Line up symbols vertically: textBox1 = pitch in thou.
    public class Form23 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form23()
        {
            Frame(this, "Line up symbols vertically", 345, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Pitch (100-4000 thou):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
