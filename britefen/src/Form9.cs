using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Change track width: textBox1 = width of the whole track in thou.
    public class Form9 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form9()
        {
            Frame(this, "Track width", 345, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Width of the whole track (1-2000 thou):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
