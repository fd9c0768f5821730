using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Symbol angle: textBox1 = angle in degrees (the caller fills in the current one).
    public class Form18 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form18()
        {
            Frame(this, "Symbol angle", 345, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Symbol angle (0-359 degrees):";
            caption1.SetBounds(10, 15, 240, 20);
            // The caller preloads the current angle. The 0-359 range is stated only in the
            // caption, and the box returns raw text.
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
