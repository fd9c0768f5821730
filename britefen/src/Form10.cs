/*
 * Asks for one segment width. The caller reads textBox1 after the dialog closes, and dr tells OK
 * (1) from Cancel (0); the frame and buttons come from Dialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Change segment width: textBox1 = width of this segment in thou.
    public class Form10 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form10()
        {
            // The 345-wide client fits the box at 255–335 and the buttons at 175–335.
            Frame(this, "Segment width", 345, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Segment width (1-2000 thou):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
