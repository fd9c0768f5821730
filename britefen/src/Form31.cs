using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Round track corner: label1 = allowed radius (set by the caller), textBox1 = corner radius.
    public class Form31 : Dialog
    {
        public Label label1 = new Label();
        public TextBox textBox1 = new TextBox();

        public Form31()
        {
            Frame(this, "Round track corner", 260, 109, taskbar: false);
            label1.Text = "Corner radius";
            label1.SetBounds(10, 12, 235, 20);
            textBox1.SetBounds(10, 38, 80, 20);
            Controls.AddRange(new Control[] { label1, textBox1 });
            Buttons(90, 74);
        }
    }
}
