/*
 * Four-field dialog built in a loop: text, angle in a combo box, size and width, each read by the
 * caller from its public control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Attributes of the current text: string, angle, size (8-65535), width (1-2000).
    public class Form8 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public ComboBox comboBox1 = new ComboBox();
        public TextBox textBox2 = new TextBox();
        public TextBox textBox3 = new TextBox();

        public Form8()
        {
            Text = "Text attributes";
            Frame(this, 420, 170);
            Control[] fields = { textBox1, comboBox1, textBox2, textBox3 };
            string[] labels = { "Text:", "Angle (degrees):", "Size (8-65535):", "Width (1-2000):" };
            // Each row sits 30 pixels below the one before: i = 2 puts its label at y 45 and its
            // field at y 42. Only the text field (i = 0) is 280 wide; the others are 80.
            for (int i = 0; i < fields.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(10, 15 + i * 30), AutoSize = true });
                fields[i].SetBounds(130, 12 + i * 30, i == 0 ? 280 : 80, 20);
                Controls.Add(fields[i]);
            }
            Buttons(250, 135);
        }
    }
}
