/*
 * Asks for one pin and pad layer for a symbol. The caller reads textBox1 and checks dr, which is 1
 * on OK and 0 on Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Override pin/pad layer: textBox1 = layer for the pins/pads of the symbol.
    public class Form22 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form22()
        {
            Frame(this, "Override pin/pad layer", 345, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Pin/pad layer (0-127):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
