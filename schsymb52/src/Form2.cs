using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // The string of a new text (an empty string cancels).
    public class Form2 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form2()
        {
            Text = "New text";
            Frame(this, 420, 90);
            Controls.Add(new Label { Text = "Text:", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(200, 12, 210, 20);
            Controls.Add(textBox1);
            // The buttons sit at y 55, under the single field row.
            Buttons(250, 55);
        }
    }
}
