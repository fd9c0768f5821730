/*
 * Text attributes dialog: the string, size and width are free text boxes, and the angle is a
 * list-only drop-down. No items are added to it here.
 */
using System.Windows.Forms;

namespace schemen52
{
    // Attributes of the current text: string, angle, size (8-65535), width (1-2000).
    public class Form10 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public ComboBox comboBox1 = new ComboBox();
        public TextBox textBox3 = new TextBox();
        public TextBox textBox4 = new TextBox();

        public Form10()
        {
            Text = "Text attributes";
            Frame(this, 420, 180);
            Row(this, "Text:", textBox1, 200, 12, 210);
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            Row(this, "Angle (degrees):", comboBox1, 200, 42, 80);
            Row(this, "Size (8-65535):", textBox3, 200, 72, 80);
            Row(this, "Width (1-2000):", textBox4, 200, 102, 80);
            Buttons(this, 250, 145);
            // Sets dr back to 0 each time the dialog becomes visible, so closing a reshown dialog
            // with its X does not leave an earlier OK behind.
            CancelWhenShownAgain();
        }
    }
}
