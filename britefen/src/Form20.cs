/*
 * Asks for a reference number. The caller reads textBox1 and checks dr for OK (1) or Cancel (0);
 * the caption's range is not enforced in this code.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Change ref number: textBox1 = the new reference number.
    public class Form20 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form20()
        {
            Frame(this, "Reference number", 345, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Reference number (1-65500):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
