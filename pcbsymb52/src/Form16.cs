using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // All pin size (Form1.Blockmode.cs pinallpinsizeclick): the size given to every pin.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form16 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form16()
        {
            Text = "All pin size";
            Row("Size of all pins (0-3):", textBox1, 100);
            Buttons(332);
        }
    }
}
