/*
 * Asks for two via sizes, the hole in textBox1 and the outer size in textBox2. The caller reads
 * both after closing and checks dr for OK (1) or Cancel (0).
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Change via size / Set all via size / Change via sizes inside block: textBox1 = hole, textBox2 = outer size.
    public class Form12 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form12()
        {
            Frame(this, "Via size", 260, 111, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Via hole size (thou):";
            caption1.SetBounds(10, 15, 150, 20);
            textBox1.SetBounds(165, 12, 80, 20);
            Label caption2 = new Label();
            caption2.Text = "Via outer size (thou):";
            caption2.SetBounds(10, 43, 150, 20);
            textBox2.SetBounds(165, 40, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1, caption2, textBox2 });
            // OK spans 90–165 and Cancel 175–250 in the 260-wide client.
            Buttons(90, 76);
        }
    }
}
