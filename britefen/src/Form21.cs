/*
 * Asks for two pin numbers to swap, one per box. The caller reads textBox1 and textBox2 and checks
 * dr for OK (1) or Cancel (0).
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Pin swap: textBox1/textBox2 = the two pin numbers to swap.
    public class Form21 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form21()
        {
            Frame(this, "Pin swap", 260, 111, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "First pin number:";
            caption1.SetBounds(10, 15, 130, 20);
            textBox1.SetBounds(145, 12, 80, 20);
            Label caption2 = new Label();
            caption2.Text = "Second pin number:";
            caption2.SetBounds(10, 43, 130, 20);
            textBox2.SetBounds(145, 40, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1, caption2, textBox2 });
            // OK spans 90–165 and Cancel 175–250.
            Buttons(90, 76);
        }
    }
}
