using System.Windows.Forms;

namespace schemen52
{
    // Net name: renames the net of the current line (no spaces, up to 16 characters).
    public class Form7 : Dialog
    {
        public TextBox textBox2 = new TextBox();
        public TextBox textBox1 = new TextBox();

        public Form7()
        {
            Text = "Net name";
            Frame(this, 420, 120);
            Row(this, "Old net name:", textBox2, 200, 12, 210);
            Row(this, "New net name:", textBox1, 200, 42, 210);
            Buttons(this, 250, 85);
            // Nothing here limits length or spaces, so the caller must check the new name.
            ActiveControl = textBox1;
        }
    }
}
