using System.Windows.Forms;

namespace pcbsymb52
{
    // Segment layer (Form1.PadsTracks.cs trackseglayerclick): the layer of the current segment.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form10 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form10()
        {
            Text = "Segment layer";
            Row("Segment layer (0-127):", textBox1, 100);
            Buttons(332);
        }
    }
}
