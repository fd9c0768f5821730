using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Round off all 90 degree corners: textBox1 = corner size in thou (the caller fills in 25).
    public class Form33 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form33()
        {
            Frame(this, "Round off corners", 345, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Corner size (25-500 thou):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
