using System.Windows.Forms;

namespace pcbsymb52
{
    // Segment width (Form1.PadsTracks.cs tracksegwidthclick): the width of the current segment.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form7 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form7()
        {
            Text = "Segment width";
            // Only the label states the 1-2000 range; this form takes whatever text is typed.
            Row("Segment width (1-2000):", textBox1, 100);
            Buttons(332);
        }
    }
}
