using System.Windows.Forms;

namespace pcbsymb52
{
    // Track width (Form1.PadsTracks.cs trackwidthclick): the width of the whole track.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form6 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form6()
        {
            Text = "Track width";
            // Only the label states the 1-2000 range; this form takes whatever text is typed.
            Row("Width of whole track (1-2000):", textBox1, 100);
            Buttons(332);
        }
    }
}
