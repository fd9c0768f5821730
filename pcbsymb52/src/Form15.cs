using System.Windows.Forms;

namespace pcbsymb52
{
    // Autopin (Form1.AutoPin.cs): how far from its pad each pin goes, and the size of the pins.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form15 : Dialog
    {
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox();

        public Form15()
        {
            Text = "Autopin";
            Row("Pin distance from pad (0-2000):", textBox1, 100);
            Row("Pin size (0-3):", textBox2, 100);
            Buttons(332);
        }
    }
}
