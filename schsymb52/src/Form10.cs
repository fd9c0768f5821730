/*
 * Pin attribute dialog: two text boxes and two combo boxes in four labelled rows. Its answer comes
 * from Dialog's OK and Cancel, which set dr to 1 or 0.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Attributes of the current pin: number (1-32767), name, angle, size (0-3).
    public class Form10 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();
        public ComboBox comboBox1 = new ComboBox();
        public ComboBox comboBox2 = new ComboBox();

        public Form10()
        {
            Text = "Pin attributes";
            Frame(this, 420, 170);
            Control[] fields = { textBox1, textBox2, comboBox1, comboBox2 };
            string[] labels = { "Pin number (1-32767):", "Pin name:", "Angle (degrees):", "Size (0-3):" };
            for (int i = 0; i < fields.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(10, 15 + i * 30), AutoSize = true });
                // Rows are 30 pixels apart, and each label sits 3 pixels below the top of its
                // field. The pin name field (i == 1) is 250 pixels wide, the others 80.
                fields[i].SetBounds(160, 12 + i * 30, i == 1 ? 250 : 80, 20);
                Controls.Add(fields[i]);
            }
            Buttons(250, 135);
        }
    }
}
