using System.Windows.Forms;

namespace schemen52
{
    // Find netname: the net name to look for (no spaces, up to 16 characters).
    public class Form19 : Form
    {
        public TextBox textBox1 = new TextBox();

        public Form19()
        {
            Text = "Find netname";
            // Derives from Form, not Dialog, so it calls Dialog's static helpers through the class
            // name.
            Dialog.Frame(this, 420, 90);
            Dialog.Row(this, "Net name:", textBox1, 200, 12, 210);
            Dialog.Buttons(this, 250, 55);
        }
    }
}
