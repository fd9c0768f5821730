using System.Windows.Forms;

namespace schemen52
{
    // Pin swap: the two pin numbers of the current symbol to swap.
    public class Form15 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form15()
        {
            Text = "Pin swap";
            Frame(this, 420, 120);
            // Neither box is parsed or compared here, so equal or non-numeric pin numbers come
            // back as typed.
            Row(this, "First pin number:", textBox1, 200, 12, 80);
            Row(this, "Second pin number:", textBox2, 200, 42, 80);
            Buttons(this, 250, 85);
        }
    }
}
