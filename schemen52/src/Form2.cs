using System.Windows.Forms;

namespace schemen52
{
    // New text: the string of the text to place (an empty string cancels).
    public class Form2 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form2()
        {
            Text = "New text";
            Frame(this, 420, 90);
            // The box starts empty, so accepting without typing returns the empty string that
            // cancels.
            Row(this, "Text:", textBox1, 200, 12, 210);
            Buttons(this, 250, 55);
        }
    }
}
