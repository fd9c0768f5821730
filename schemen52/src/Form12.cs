/*
 * Reference number dialog: a single 80-pixel text box whose text is not parsed here, with OK and
 * Cancel setting dr.
 */
using System.Windows.Forms;

namespace schemen52
{
    // Symbol reference number (1-65500).
    public class Form12 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form12()
        {
            Text = "Reference number";
            Frame(this, 420, 90);
            Row(this, "Reference number (1-65500):", textBox1, 200, 12, 80);
            Buttons(this, 250, 55);
        }
    }
}
