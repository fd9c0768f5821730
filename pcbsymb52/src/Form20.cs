using System.Windows.Forms;

namespace pcbsymb52
{
    // Add to library (Form1.Library.cs libaddtoclick): the name the definition is saved under.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form20 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form20()
        {
            Text = "Add to library";
            Row("Definition name:", textBox1, 360);
            Buttons(592);
        }
    }
}
