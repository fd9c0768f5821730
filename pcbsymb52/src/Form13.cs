using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Text attributes (Form1.TrackMenu.cs textattrclick). comboBox1 holds the angles "0", "90", "180", "270".
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form13 : Dialog
    {
        public TextBox textBox1 = new TextBox(), textBox3 = new TextBox(), textBox4 = new TextBox(), textBox5 = new TextBox();
        public ComboBox comboBox1 = new ComboBox();

        public Form13()
        {
            Text = "Text attributes";
            Row("Text:", textBox1, 360);
            Row("Size (8-65535):", textBox3, 100);
            Row("Width (1-2000):", textBox4, 100);
            Row("Layer (0-127):", textBox5, 100);
            Row("Angle (degrees):", comboBox1, 100);
            Buttons(592);
        }
    }
}
