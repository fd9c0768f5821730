using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Set clearance: textBox1 = clearance in thou (the caller fills in the current one).
    public class Form25 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form25()
        {
            Frame(this, "Set clearance", 345, 83, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Clearance (1-2000 thou):";
            caption1.SetBounds(10, 15, 240, 20);
            // The caller preloads the current clearance, so OK with no edit keeps it. The 1-2000
            // range is only shown in the caption.
            textBox1.SetBounds(255, 12, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1 });
            Buttons(175, 48);
        }
    }
}
