using System.Windows.Forms;

namespace pcbsymb52
{
    // Add pin to this pad (Form1.TrackMenu.cs pinpadclick): the name of the new pin.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form321 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form321()
        {
            Text = "Add pin to pad";
            Row("Pin name:", textBox1, 360);
            Buttons(592);
        }
    }
}
