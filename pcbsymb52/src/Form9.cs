using System.Windows.Forms;

namespace pcbsymb52
{
    // Track layer (Form1.TrackMenu.cs trackwholelayerclick): the layer of the whole track.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form9 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form9()
        {
            Text = "Track layer";
            // Only the label states the 0-127 range; this form takes whatever text is typed.
            Row("Layer of whole track (0-127):", textBox1, 100);
            Buttons(332);
        }
    }
}
