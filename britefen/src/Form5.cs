using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Change segment layer: textBox1 = layer of this segment (the caller fills in the current one).
    public class Form5 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form5()
        {
            Frame(this, "Segment layer", 345, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Layer of this segment (0-127):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
