/*
 * Asks for the string of a new text item. The caller reads textBox1 and checks dr, which is 1 on
 * OK and 0 on Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // New text: textBox1 = the text string.
    public class Form14 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form14()
        {
            Frame(this, "New text", 365, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Text:";
            caption1.SetBounds(10, 15, 40, 20);
            textBox1.SetBounds(55, 12, 300, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(195, 48);
        }
    }
}
