/*
 * Builds a fixed one-box dialog that takes the layer for a whole track and returns it in a public
 * text box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Track layer: textBox1 = layer of the whole track, read as Int32.
    public class Form4 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form4()
        {
            Frame(this, "Track layer", 345, 83, taskbar: false);
            Label caption1 = new Label();
            // The 0-127 range appears only in this caption; the form itself does not check the
            // value.
            caption1.Text = "Layer of the whole track (0-127):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
