using System.Windows.Forms;

namespace pcbsymb52
{
    // Reference attributes (Form1.TrackMenu.cs refattrclick): listBox1 = reference type, textBox1 = size, textBox2 = width.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form28 : Dialog
    {
        public ListBox listBox1 = new ListBox();
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox();

        public Form28()
        {
            Text = "Reference attributes";
            listBox1.Height = 160;
            Row("Reference type:", listBox1, 140);
            Row("Reference size (8-255):", textBox1, 100);
            Row("Reference width (1-255):", textBox2, 100);
            Buttons(380);
        }
    }
}
