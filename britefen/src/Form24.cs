/*
 * Collects the autoroute and autoplace options: four numeric text boxes and three check boxes. The
 * caller sets their values before showing the form and reads them back only when dr is 1; Cancel
 * leaves dr at 0. None of the ranges in the captions is checked in this code.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Autoroute/Autoplace Options: the caller fills the fields in from its settings and reads them back on OK (dr = 1).
    public class Form24 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();
        public TextBox textBox3 = new TextBox();
        public TextBox textBox4 = new TextBox();
        public CheckBox checkBox1 = new CheckBox();
        public CheckBox checkBox2 = new CheckBox();
        public CheckBox checkBox3 = new CheckBox();

        public Form24()
        {
            // The 245-high client holds four text rows 28 pixels apart, three check boxes 25
            // pixels apart from y 126, and the buttons at y 210.
            Frame(this, "Autoroute/Autoplace Options", 320, 245, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Autoroute layers (1-127):";
            caption1.SetBounds(10, 15, 210, 20);
            textBox1.SetBounds(225, 12, 85, 20);
            Label caption2 = new Label();
            caption2.Text = "Autoroute passes (1-2):";
            caption2.SetBounds(10, 43, 210, 20);
            textBox2.SetBounds(225, 40, 85, 20);
            Label caption3 = new Label();
            caption3.Text = "Autoroute track width (0-2000 thou):";
            caption3.SetBounds(10, 71, 210, 20);
            textBox3.SetBounds(225, 68, 85, 20);
            Label caption4 = new Label();
            caption4.Text = "Autoplace width (0-2000 thou):";
            caption4.SetBounds(10, 99, 210, 20);
            textBox4.SetBounds(225, 96, 85, 20);
            checkBox1.Text = "Minimise vias";
            checkBox1.SetBounds(10, 126, 300, 20);
            // Checked means the 50 thou grid and unchecked the 100 thou grid; the caller maps
            // Checked to its own setting.
            checkBox2.Text = "Autoroute on a 50 thou grid (else 100 thou)";
            checkBox2.SetBounds(10, 151, 300, 20);
            checkBox3.Text = "Autoplace to half grid";
            checkBox3.SetBounds(10, 176, 300, 20);
            Controls.AddRange(new Control[] { caption1, textBox1, caption2, textBox2, caption3, textBox3, caption4, textBox4,
                checkBox1, checkBox2, checkBox3 });
            // OK spans 150–225 and Cancel 235–310 in the 320-wide client.
            Buttons(150, 210);
        }
    }
}
